/*
 * Adds registry values through the project tree's value form and edits the EULA settings and the
 * list of additional CAB files, checking what each leaves in the project. AddValue opens the form
 * for the HKLM key, fills name, type and data, presses OK while watching for a refusal message,
 * and closes the form if it stayed open.
 */
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.CABManagement;
using Xunit;

public class RegistryAndSettingsTests
{
    /// <summary>
    /// Adds a value under HKLM from the tree and fills the value form with the data.
    /// </summary>
    static TreeNode AddValue(ListContent tree, int typeIndex, string data, bool refused)
    {
        TreeNode node = null;
        bool messageShown = false;
        // Nodes[0].Nodes[2] is the Registry node and its third child is HKLM, after HKCR and HKCU.
        ListContent.RegistryKeyNode key = (ListContent.RegistryKeyNode)tree.Tree.Nodes[0].Nodes[2].Nodes[2];
        Ui.WithDialog(delegate { node = tree.NewRegistryValue(key); }, delegate(Form form)
        {
            Ui.Field<TextBox>(form, "txtValueName").Text = "Value" + typeIndex;
            // Type indexes used here: 1 gives REG_DWORD, 2 REG_BINARY with data typed into the hex
            // box, 3 REG_MULTI_SZ.
            Ui.Field<ComboBox>(form, "cbValueType").SelectedIndex = typeIndex;
            if (typeIndex == 2)
            {
                Ui.Field<Be.Windows.Forms.HexBox>(form, "hexBox1").Text = data;
            }
            else
            {
                Ui.Field<TextBox>(form, "txtValueData").Text = data;
            }
            Ui.WithDialog(delegate { Ui.Click(form, "BtnOK_Click"); }, delegate(Form message) { messageShown = true; message.Close(); });
            if (form.Visible)
            {
                form.Close();
            }
        });
        Assert.Equal(refused, messageShown);
        return node;
    }

    [Fact]
    public void ValuesAddedFromTheTreeKeepTheirTypeAndData()
    {
        Project project = Ui.Open<Project>();
        ListContent tree = new ListContent();
        tree.SwitchToMainView();

        TreeNode number = AddValue(tree, 1, "42", false);
        AddValue(tree, 3, "first" + System.Environment.NewLine + "second", false);
        AddValue(tree, 2, "0a ff", false);

        Assert.Equal(new[] { RegistryValueType.REG_DWORD, RegistryValueType.REG_MULTI_SZ, RegistryValueType.REG_BINARY }, project.RegistryEntries.Select(e => e.RegValueType).ToArray());
        // Binary data typed as space-separated hex is stored comma-separated, "0a ff" as "0a,ff".
        Assert.Equal(new[] { "42", "first" + System.Environment.NewLine + "second", "0a,ff" }, project.RegistryEntries.Select(e => e.RegValueData));
        Assert.Equal(8, number.ImageIndex);
        // The value sits on the HKLM root itself, so its subkey is empty, and each line of the
        // REG_MULTI_SZ data becomes its own quoted string.
        Assert.Equal(@"""HKLM"","""",""Value3"",0x00010002,""first"",""second""", project.RegistryEntries[1].GetRegSetupText());

        ListContent.RegistryKeyNode key = (ListContent.RegistryKeyNode)tree.Tree.Nodes[0].Nodes[2].Nodes[2];
        // Pressing OK with nothing filled in still adds a fourth value, with an empty name.
        Ui.WithDialog(delegate { tree.NewRegistryValue(key); }, delegate(Form form) { Ui.Click(form, "BtnOK_Click"); });
        Assert.Equal(string.Empty, project.RegistryEntries[3].RegValueName);
        // With 2 the bytes are taken in pairs, low byte first: 00,90 gives U+9000 and e9,00 gives
        // U+00E9.
        Assert.Equal("\u9000\u00e9", RegistryEntry.ConvertCommaSeparatedByteSequenceToString("00,90,e9,00", 2));
    }

    [Fact]
    public void DwordThatIsNotAnUnsignedNumberIsRefused()
    {
        Project project = Ui.Open<Project>();
        ListContent tree = new ListContent();
        tree.SwitchToMainView();

        AddValue(tree, 1, "-1", true);

        RegistryEntry entry = project.RegistryEntries.Single();
        // The entry exists before the form is filled, so after the refusal it keeps its defaults,
        // REG_SZ with empty data.
        Assert.Equal(RegistryValueType.REG_SZ, entry.RegValueType);
        Assert.Equal(string.Empty, entry.RegValueData);
    }

    [Fact]
    public void EulaPanelWritesTheOptions()
    {
        Project project = Ui.Open<Project>();
        EulaSettingsPanel panel = new EulaSettingsPanel();
        panel.Show();

        Ui.Field<CheckBox>(panel, "chkShowEula").Checked = true;
        Ui.Field<CheckBox>(panel, "chkShowFullScreen").Checked = true;
        Ui.Field<CheckBox>(panel, "chkWaitForUserTap").Checked = true;
        Ui.Field<CheckBox>(panel, "chkSoftResetAfterInstallation").Checked = true;
        Ui.Field<NumericUpDown>(panel, "numEulaTextFontSize").Value = 14;
        // The options are checked after ValidateChildren has validated every child control;
        // CreateLog was left unchecked and stays false.
        panel.ValidateChildren();

        Assert.True(project.Options.ShowEula);
        Assert.True(project.Options.ShowFullScreen);
        Assert.True(project.Options.WaitForUserTap);
        Assert.True(project.Options.SoftResetAfterInstallation);
        Assert.False(project.Options.CreateLog);
        Assert.Equal(14, project.Options.EulaTextFontSize);
        Assert.True(Ui.Field<TextBox>(panel, "txtEulaTextFilePath").Enabled);
        panel.Close();
    }

    [Fact]
    public void CabListRemovesTheSelectedFileFromTheProject()
    {
        CABProject project = Ui.Open<CABProject>();
        project.AdditionalCABFiles.Add(new CABFile { FilePath = "/data/one.cab" });
        project.AdditionalCABFiles.Add(new CABFile { FilePath = "/data/two.cab" });
        CabFileListPanel panel = new CabFileListPanel();
        panel.Show();
        ListBox list = Ui.Field<ListBox>(panel, "filesListBox");

        list.SelectedIndex = 0;
        // Removing the selected first file leaves only the second, in both the project and the
        // list box.
        Ui.Click(panel, "removeFileButton_Click");

        Assert.Equal("/data/two.cab", project.AdditionalCABFiles.Single().FilePath);
        Assert.Equal(new object[] { "/data/two.cab" }, list.Items.Cast<object>());
        panel.Close();
    }
}
