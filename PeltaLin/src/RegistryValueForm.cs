/*
 * Edits one registry value held in the Tag of a tree node, with a value name, one of four types
 * and data. SetTreeNode must be called first, with a node inside a TreeView: it stores the node,
 * and LoadAttributes fills the controls from the node's RegistryEntry. The type combobox switches
 * between a text box and a hex editor placed at the same spot, and PositioningForm resizes the
 * form to suit. On OK the data is checked, written back to the RegistryEntry, and the node's text,
 * tooltip and icon are updated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Be.Windows.Forms;

using PeltaLin;

/// <summary>
/// The property form.
/// </summary>
public sealed class RegistryValueForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lblValueName;
    private System.Windows.Forms.TextBox txtValueName;
    private System.Windows.Forms.Label lblValueType;
    private System.Windows.Forms.TextBox txtValueData;
    private System.Windows.Forms.ComboBox cbValueType;
    private System.Windows.Forms.Label lblValueData;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private Be.Windows.Forms.HexBox hexBox1;

    /// <summary>
    /// The tree node being edited.
    /// </summary>
    private TreeNode editedTreeNode;

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistryValueForm"/> class.
    /// </summary>
    public RegistryValueForm()
    {
        InitializeComponent();
        // The hex box starts with an empty DynamicByteProvider, so a new value switched to
        // REG_BINARY can be edited at once. BtnOK_Click relies on this provider type when it casts
        // ByteProvider.
        this.hexBox1.HexCasing = HexCasing.Lower;
        this.hexBox1.LineInfoForeColor = System.Drawing.Color.Gray;
        this.hexBox1.LineInfoVisible = true;
        this.hexBox1.StringViewVisible = true;
        this.hexBox1.UseFixedBytesPerLine = true;
        this.hexBox1.VScrollBarVisible = true;
        this.hexBox1.ByteProvider = new DynamicByteProvider(System.Text.Encoding.ASCII.GetBytes(string.Empty));
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"/> and its child controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the controls of the form.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistryValueForm));
        this.lblValueName = new System.Windows.Forms.Label();
        this.txtValueName = new System.Windows.Forms.TextBox();
        this.lblValueType = new System.Windows.Forms.Label();
        this.txtValueData = new System.Windows.Forms.TextBox();
        this.cbValueType = new System.Windows.Forms.ComboBox();
        this.lblValueData = new System.Windows.Forms.Label();
        this.groupBox3 = new System.Windows.Forms.GroupBox();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnOK = new System.Windows.Forms.Button();
        this.hexBox1 = new Be.Windows.Forms.HexBox();
        this.SuspendLayout();
        // 
        // lblValueName
        // 
        this.lblValueName.AutoSize = true;
        this.lblValueName.Location = new System.Drawing.Point(12, 9);
        this.lblValueName.Name = "lblValueName";
        this.lblValueName.Size = new System.Drawing.Size(35, 13);
        this.lblValueName.TabIndex = 0;
        this.lblValueName.Text = "Name:";
        // 
        // txtValueName
        // 
        this.txtValueName.Location = new System.Drawing.Point(15, 26);
        this.txtValueName.Name = "txtValueName";
        this.txtValueName.Size = new System.Drawing.Size(223, 20);
        this.txtValueName.TabIndex = 1;
        // 
        // lblValueType
        // 
        this.lblValueType.AutoSize = true;
        this.lblValueType.Location = new System.Drawing.Point(12, 49);
        this.lblValueType.Name = "lblValueType";
        this.lblValueType.Size = new System.Drawing.Size(31, 13);
        this.lblValueType.TabIndex = 2;
        this.lblValueType.Text = "Type:";
        // 
        // txtValueData
        // 
        this.txtValueData.Location = new System.Drawing.Point(15, 106);
        this.txtValueData.Name = "txtValueData";
        this.txtValueData.Size = new System.Drawing.Size(688, 20);
        this.txtValueData.TabIndex = 3;
        this.txtValueData.WordWrap = false;
        // 
        // cbValueType
        // 
        this.cbValueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbValueType.FormattingEnabled = true;
        this.cbValueType.Items.AddRange(new object[] {
            "REG_SZ",
            "REG_DWORD",
            "REG_BINARY",
            "REG_MULTI_SZ"});
        this.cbValueType.Location = new System.Drawing.Point(15, 66);
        this.cbValueType.Name = "cbValueType";
        this.cbValueType.Size = new System.Drawing.Size(223, 21);
        this.cbValueType.TabIndex = 4;
        this.cbValueType.SelectedIndexChanged += new System.EventHandler(this.ValueTypeCombobox_SelectedIndexChanged);
        // 
        // lblValueData
        // 
        this.lblValueData.AutoSize = true;
        this.lblValueData.Location = new System.Drawing.Point(12, 90);
        this.lblValueData.Name = "lblValueData";
        this.lblValueData.Size = new System.Drawing.Size(30, 13);
        this.lblValueData.TabIndex = 5;
        this.lblValueData.Text = "Data:";
        // 
        // groupBox3
        // 
        this.groupBox3.Location = new System.Drawing.Point(-31, 126);
        this.groupBox3.Name = "groupBox3";
        this.groupBox3.Size = new System.Drawing.Size(771, 10);
        this.groupBox3.TabIndex = 6;
        this.groupBox3.TabStop = false;
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(628, 142);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 7;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
        // 
        // btnOK
        // 
        this.btnOK.Location = new System.Drawing.Point(547, 142);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 8;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
        // 
        // hexBox1
        // 
        this.hexBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.hexBox1.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.hexBox1.LineInfoForeColor = System.Drawing.Color.Empty;
        this.hexBox1.LineInfoVisible = true;
        this.hexBox1.Location = new System.Drawing.Point(15, 106);
        this.hexBox1.Name = "hexBox1";
        this.hexBox1.ShadowSelectionColor = System.Drawing.Color.FromArgb(100, 60, 188, 255);
        this.hexBox1.Size = new System.Drawing.Size(688, 120);
        this.hexBox1.StringViewVisible = true;
        this.hexBox1.TabIndex = 9;
        this.hexBox1.UseFixedBytesPerLine = true;
        this.hexBox1.Visible = false;
        this.hexBox1.VScrollBarVisible = true;
        // 
        // RegistryValueForm
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(714, 172);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.groupBox3);
        this.Controls.Add(this.lblValueData);
        this.Controls.Add(this.cbValueType);
        this.Controls.Add(this.txtValueData);
        this.Controls.Add(this.lblValueType);
        this.Controls.Add(this.txtValueName);
        this.Controls.Add(this.lblValueName);
        this.Controls.Add(this.hexBox1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(720, 200);
        this.Name = "RegistryValueForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Registry Value";
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Gets the tree node being edited.
    /// </summary>
    /// <returns>Name<see cref="TreeNode"/></returns>
    public TreeNode GetTreeNode()
    {
        return this.editedTreeNode;
    }

    /// <summary>
    /// Sets the tree node being edited.
    /// </summary>
    /// <param name="editedNode">Name<see cref="TreeNode"/></param>
    public void SetTreeNode(TreeNode editedNode)
    {
        // The node is stored before loading because BtnOK_Click and BtnCancel_Click later read it
        // through GetTreeNode and focus its TreeView.
        this.editedTreeNode = editedNode;
        LoadAttributes(this.editedTreeNode);
    }

    /// <summary>
    /// Handles the Click event of the OK button.
    /// </summary>
    /// <param name="sender">Name<see cref="Object"/></param>
    /// <param name="e">Name<see cref="EventArgs"/></param>
    private void BtnOK_Click(object sender, EventArgs e)
    {
        // An error keeps the form open and leaves both the node and its entry unchanged.
        string errorMsg = this.CheckTextBoxesReturnErrors();

        if (!string.IsNullOrEmpty(errorMsg))
        {
            System.Windows.Forms.MessageBox.Show(errorMsg, Localization.RESOURCEMANAGER.GetString("Peltalinfullscreenmessagebox_okbuttontext_Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // An empty value name gives the node a localized default label, but the entry keeps the
        // empty name.
        this.GetTreeNode().Text = string.IsNullOrEmpty(this.txtValueName.Text) ? Localization.RESOURCEMANAGER.GetString("Main_Form_NodeName_Registry_Entry") : this.txtValueName.Text;

        // If the Tag holds no RegistryEntry, only the node's label and icon are updated.
        RegistryEntry regEntry = this.GetTreeNode().Tag as RegistryEntry;
        if (regEntry != null)
        {
            regEntry.RegValueName = this.txtValueName.Text;
            regEntry.RegValueType = RegistryEntry.GetRegValueTypeEnumFromIndex(this.cbValueType.SelectedIndex);

            if (regEntry.RegValueType == RegistryValueType.REG_BINARY)
            {
                // Binary data comes from the hex editor's bytes, not the text box. LoadAttributes
                // reads this string back through GetBytesFromCommaSeparatedByteHexString.
                regEntry.RegValueData = RegistryEntry.ConvertByteSequenceToCommaSeparatedHexString(((DynamicByteProvider)this.hexBox1.ByteProvider).Bytes.ToArray());
            }
            else
            {
                regEntry.RegValueData = this.txtValueData.Text;
            }

            this.GetTreeNode().ToolTipText = regEntry.ToString();
        }

        // Going by the combobox item order, indices 0 and 3 are REG_SZ and REG_MULTI_SZ and get
        // image 9; REG_DWORD and REG_BINARY get image 8.
        if (this.cbValueType.SelectedIndex == 0 || this.cbValueType.SelectedIndex == 3)
        {
            this.GetTreeNode().ImageIndex = 9;
            this.GetTreeNode().SelectedImageIndex = 9;
        }
        else
        {
            this.GetTreeNode().ImageIndex = 8;
            this.GetTreeNode().SelectedImageIndex = 8;
        }

        this.Close();

        // The node must belong to a TreeView, because its TreeView is dereferenced here after the
        // form closes.
        this.GetTreeNode().TreeView.Focus();
    }

    /// <summary>
    /// Checks the text boxes return errors.
    /// </summary>
    /// <returns>string</returns>
    string CheckTextBoxesReturnErrors()
    {
        string msg = string.Empty;
        uint val;

        // Only REG_DWORD (index 1) is checked. The trimmed data must parse as an unsigned 32-bit
        // integer, so "42" passes while "-1", "0x10" and "" fail.
        if (string.IsNullOrEmpty(msg) && this.cbValueType.SelectedIndex == 1 && !uint.TryParse(this.txtValueData.Text.Trim(), out val))
        {
            msg = Localization.RESOURCEMANAGER.GetString("Registrypropertiesform_checktexboxesreturnerrors_Msg");
        }

        return msg;
    }

    /// <summary>
    /// Handles the Click event of the Cancel button.
    /// </summary>
    /// <param name="sender">Name<see cref="Object"/></param>
    /// <param name="e">Name<see cref="EventArgs"/></param>
    private void BtnCancel_Click(object sender, EventArgs e)
    {
        this.Close();

        this.GetTreeNode().TreeView.Focus();
    }

    /// <summary>
    /// Loads the attributes.
    /// </summary>
    /// <param name="currentTreeNode">Name<see cref="TreeNode"/></param>
    private void LoadAttributes(TreeNode currentTreeNode)
    {
        if (currentTreeNode != null)
        {
            RegistryEntry regEntry = currentTreeNode.Tag as RegistryEntry;
            if (regEntry != null)
            {
                this.txtValueName.Text = regEntry.RegValueName;

                if (regEntry.RegValueType == RegistryValueType.REG_MULTI_SZ)
                {
                    string multiLineText = regEntry.RegValueData;
                    // Multi-string data with no line breaks but with commas is shown one item per
                    // line, so "a,b" becomes "a" and "b" on separate lines.
                    if (!regEntry.RegValueData.Contains(Environment.NewLine) && regEntry.RegValueData.Contains(","))
                    {
                         multiLineText = multiLineText.Replace(",", Environment.NewLine);
                    }

                    this.txtValueData.Text = multiLineText;
                }
                else if (regEntry.RegValueType == RegistryValueType.REG_BINARY)
                {
                    this.hexBox1.ByteProvider = new DynamicByteProvider(RegistryEntry.GetBytesFromCommaSeparatedByteHexString(regEntry.RegValueData));
                }
                else
                {
                    this.txtValueData.Text = regEntry.RegValueData;
                }

                // The type is set last because setting SelectedIndex raises SelectedIndexChanged,
                // which picks the editor and resizes the form after the data is loaded. The index
                // starts at -1, so the first load always raises the event.
                this.cbValueType.SelectedIndex = RegistryEntry.GetIndexFromRegValueTypeEnum(regEntry.RegValueType);
            }
        }
    }

    /// <summary>
    /// Converts the specified hexadecimal string.
    /// </summary>
    /// <param name="hexString">Name<see cref="string"/></param>
    /// <returns>Name<see cref="byte[]"/></returns>
    public static byte[] HexStringToBytes(string hexString)
    {
        // Each pair of characters is read as one base-16 byte, so "0a1f" gives { 0x0A, 0x1F }. The
        // input needs an even length, or the last Substring call throws.
        int numberOfBytes = hexString.Length;
        byte[] bytes = new byte[numberOfBytes / 2];
        for (int index = 0; index < numberOfBytes; index += 2)
        {
            bytes[index / 2] = Convert.ToByte(hexString.Substring(index, 2), 16);
        }
        return bytes;
    }

    /// <summary>
    /// Handles the SelectedIndexChanged event of the ValueType combobox.
    /// </summary>
    /// <param name="sender">Name<see cref="Object"/></param>
    /// <param name="e">Name<see cref="EventArgs"/></param>
    private void ValueTypeCombobox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The hex box and text box are placed at the same spot, and only one of them is visible at
        // a time.
        if (this.cbValueType.SelectedIndex == RegistryEntry.GetIndexFromRegValueTypeEnum(RegistryValueType.REG_BINARY))
        {
            this.txtValueData.Visible = false;
            this.hexBox1.Visible = true;
            this.hexBox1.Focus();
        }
        else if (this.cbValueType.SelectedIndex == RegistryEntry.GetIndexFromRegValueTypeEnum(RegistryValueType.REG_MULTI_SZ))
        {
            this.hexBox1.Visible = false;
            this.txtValueData.Visible = true;
            this.txtValueData.Multiline = true;
            this.txtValueData.AcceptsReturn = true;
            this.txtValueData.Height = 120;
            this.txtValueData.ScrollBars = ScrollBars.Both;
            this.txtValueData.Focus();
        }
        else
        {
            this.hexBox1.Visible = false;
            this.txtValueData.Visible = true;
            // The text box is reset to a single line only if a multi-string selection had expanded
            // it.
            if (this.txtValueData.Height != 20)
            {
                this.txtValueData.Multiline = false;
                this.txtValueData.AcceptsReturn = false;
                this.txtValueData.Height = 20;
                this.txtValueData.ScrollBars = ScrollBars.None;
            }

            this.txtValueData.Focus();
        }

        this.PositioningForm();
    }

    /// <summary>
    /// Positionings the form.
    /// </summary>
    private void PositioningForm()
    {
        if (this.cbValueType.SelectedIndex == RegistryEntry.GetIndexFromRegValueTypeEnum(RegistryValueType.REG_BINARY)
            || this.cbValueType.SelectedIndex == RegistryEntry.GetIndexFromRegValueTypeEnum(RegistryValueType.REG_MULTI_SZ))
        {
            // MinimumSize.Height is 200, so binary and multi-string types make the form 300 high,
            // and other types make it 200.
            this.Height = this.MinimumSize.Height + 100;
        }
        else
        {
            this.Height = this.MinimumSize.Height;
        }

        // The separator and buttons follow the new height: at 300 the separator moves to 230 and
        // the buttons to 245, and at 200 to 130 and 145.
        this.groupBox3.Location = new System.Drawing.Point(this.groupBox3.Location.X, this.Height - 70);
        this.btnOK.Location = new System.Drawing.Point(this.btnOK.Location.X, this.Height - 55);
        this.btnCancel.Location = new System.Drawing.Point(this.btnCancel.Location.X, this.Height - 55);
    }
}
