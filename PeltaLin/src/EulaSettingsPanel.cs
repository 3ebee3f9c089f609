/*
 * Edits the Options of the project that is active when the panel is built. On Load, each check box
 * and text box is bound to a named Options property, while the font-size spinner is copied in and
 * written back on every change. The Show EULA box decides whether the EULA path box, the browse
 * button and the spinner are enabled. SetOptions runs once after the controls exist and again on
 * each change of that box. The domain-owner controls are hidden and disabled in the layout; their
 * handlers check the entry with AppPaths.IsValidTraceDomainOwner and show or clear an error mark.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PeltaLin;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Docked panel used to configure the EULA shown by the packages and to open the selected EULA file with its default application.
/// </summary>
public sealed class EulaSettingsPanel : DockContent
{
    /// <summary>
    /// Captured once in the constructor. The Load, browse and font-size handlers read its Options
    /// directly, so it must be non-null there; only the link handler tests for null.
    /// </summary>
    private Project project;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox grpOptions;
    private System.Windows.Forms.Button cmdDomainOwner;
    private System.Windows.Forms.Button cmdBrowseEula;
    private System.Windows.Forms.TextBox txtDomainOwner;
    private System.Windows.Forms.TextBox txtEulaTextFilePath;
    private System.Windows.Forms.CheckBox chkUniqueDomainOwner;
    private System.Windows.Forms.CheckBox chkCreateLog;
    private System.Windows.Forms.CheckBox chkShowFullScreen;
    private System.Windows.Forms.CheckBox chkSoftResetAfterInstallation;
    private System.Windows.Forms.CheckBox chkWaitForUserTap;
    private System.Windows.Forms.LinkLabel lnkReviewEula;
    private System.Windows.Forms.CheckBox chkShowEula;
    private System.Windows.Forms.ErrorProvider errorProvider1;
    private System.Windows.Forms.Label lblFontUnit;
    private System.Windows.Forms.Label lblFontSize;
    private System.Windows.Forms.NumericUpDown numEulaTextFontSize;

    /// <summary>Initializes a new form instance</summary>
    public EulaSettingsPanel()
    {
        this.project = AppHost.GetInstance().GetActiveProject() as Project;
        this.InitializeComponent();
        // SetOptions reads controls that InitializeComponent creates, so it must come after it.
        // chkShowEula starts unchecked, so the EULA controls begin disabled until Load binds that
        // box.
        this.SetOptions();
    }

    #region Layout
    /// <summary>
    /// Configures the Options shown in the current form
    /// </summary>
    /// <param name="sender">The form sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void EulaSettingsPanel_Load(object sender, EventArgs e)
    {
        // Each control is reset, its earlier bindings are cleared, and only then is it bound
        // again, so running Load a second time does not bind the same property twice.
        this.chkSoftResetAfterInstallation.Checked = false;
        this.chkSoftResetAfterInstallation.DataBindings.Clear();
        this.chkSoftResetAfterInstallation.DataBindings.Add("Checked", this.project.Options, "SoftResetAfterInstallation");

        this.chkWaitForUserTap.Checked = false;
        this.chkWaitForUserTap.DataBindings.Clear();
        this.chkWaitForUserTap.DataBindings.Add("Checked", this.project.Options, "WaitForUserTap");

        this.chkUniqueDomainOwner.Checked = false;
        this.chkUniqueDomainOwner.DataBindings.Clear();
        // This check box is bound to LaunchAfterInstallation, and the hidden domain-owner text box
        // below is bound to LaunchAfterInstallationPath.
        this.chkUniqueDomainOwner.DataBindings.Add("Checked", this.project.Options, "LaunchAfterInstallation");

        this.chkShowFullScreen.Checked = false;
        this.chkShowFullScreen.DataBindings.Clear();
        this.chkShowFullScreen.DataBindings.Add("Checked", this.project.Options, "ShowFullScreen");

        this.chkShowEula.Checked = false;
        this.chkShowEula.DataBindings.Clear();
        // When the binding sets Checked from ShowEula, a change fires CheckedChanged and so
        // SetOptions, which brings the EULA controls in line with the stored value.
        this.chkShowEula.DataBindings.Add("Checked", this.project.Options, "ShowEula");

        this.chkCreateLog.Checked = false;
        this.chkCreateLog.DataBindings.Clear();
        this.chkCreateLog.DataBindings.Add("Checked", this.project.Options, "CreateLog");

        this.txtEulaTextFilePath.Text = string.Empty;
        this.txtEulaTextFilePath.DataBindings.Clear();
        this.txtEulaTextFilePath.DataBindings.Add("Text", this.project.Options, "EulaTextFilePath");

        this.txtDomainOwner.Text = string.Empty;
        this.txtDomainOwner.DataBindings.Clear();
        this.txtDomainOwner.DataBindings.Add("Text", this.project.Options, "LaunchAfterInstallationPath");

        // The stored size is copied only if it lies in the spinner's range of 9 to 32, since
        // NumericUpDown rejects out-of-range values. A stored 40, for example, leaves the spinner
        // at 9. Assigning a new value fires ValueChanged, which writes the same number back to
        // Options.
        if (((decimal)this.project.Options.EulaTextFontSize) >= this.numEulaTextFontSize.Minimum &&
            ((decimal)this.project.Options.EulaTextFontSize) <= this.numEulaTextFontSize.Maximum)
        {
            this.numEulaTextFontSize.Value = (decimal)this.project.Options.EulaTextFontSize;
        }
    }

    /// <summary>
    /// Opens a dialog to select the rich text file holding the EULA
    /// </summary>
    /// <param name="sender">The button sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void cmdBrowseEula_Click(object sender, EventArgs e)
    {
        using (OpenFileDialog openFile = new OpenFileDialog())
        {
            openFile.Title = "Select a Rich Text (RTF) File";
            openFile.Filter = "RTF Files|*.rtf|" + "All Files|*.*";

            // On OK the chosen path is stored in Options and also shown in the read-only box; on
            // Cancel nothing changes.
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                this.project.Options.EulaTextFilePath = openFile.FileName;
                this.txtEulaTextFilePath.Text = this.project.Options.EulaTextFilePath;
            }
        }
    }

    /// <summary>
    /// Robust validator for the domain owner value entered into the diagnostic tracing
    /// </summary>
    /// <param name="sender">The text box sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void txtDomainOwner_TextChanged(object sender, EventArgs e)
    {
        // A trimmed length of 1 checks the box and a length of 0 unchecks it, while longer text
        // leaves it as it is. Typing "ab", for example, checks the box at "a", and it stays
        // checked at "ab".
        if (this.txtDomainOwner.Text.Trim().Length == 1)
        {
            this.chkUniqueDomainOwner.Checked = true;
        }
        else if (this.txtDomainOwner.Text.Trim().Length == 0)
        {
            this.chkUniqueDomainOwner.Checked = false;
        }
    }

    /// <summary>
    /// Robust validator for the domain owner being entered into the diagnostic tracing 
    /// </summary>
    /// <param name="sender">The text box sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void txtDomainOwner_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        bool valid;

        valid = AppPaths.IsValidTraceDomainOwner(txtDomainOwner.Text, true);
        // Cancelling keeps focus in the text box until the entry passes the check. The error mark
        // is then set or cleared to match the result.
        e.Cancel = ! valid;

        if (! valid)
        {
            this.errorProvider1.SetError(this.txtDomainOwner, "Enter the email address of the domain owner, who is responsible for collating trace output.");
        }
        else
        {
            this.errorProvider1.SetError(this.txtDomainOwner, string.Empty);
        }
    }

    /// <summary>
    /// Robust validator for the domain owner being entered into the diagnostic tracing 
    /// </summary>
    /// <param name="sender">The text box sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void txtDomainOwner_KeyDown(object sender, KeyEventArgs e)
    {
        bool valid;

        // Only the Return key runs the check. This handler sets or clears the error mark but
        // cancels nothing.
        if (e.KeyCode == Keys.Return)
        {
            valid = AppPaths.IsValidTraceDomainOwner(txtDomainOwner.Text, true);

            if (!valid)
            {
                this.errorProvider1.SetError(this.txtDomainOwner, "Enter the email address of the domain owner, who is responsible for collating trace output.");
            }
            else
            {
                this.errorProvider1.SetError(this.txtDomainOwner, string.Empty);
            }
        }
    }

    /// <summary>Displays the EULA file with its default application.</summary>
    /// <param name="sender">The linklabel sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void lnkReviewEula_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        if (this.project != null &&
            this.project.Options != null)
        {
            // An empty or whitespace-only path shows a prompt instead of opening anything.
            if (this.project.Options.EulaTextFilePath.Trim().Length > 0)
            {
                try
                {
                    // Process.Start with a file path opens the file in its associated application.
                    // Any exception, such as a missing file or no association, is caught and
                    // reported in a message box.
                    Process.Start(this.project.Options.EulaTextFilePath);
                }
                catch
                {
                    MessageBox.Show(string.Format("Unable to exact default application for file '{0}'", this.project.Options.EulaTextFilePath), "General Error");
                }
            }
            else
            {
                MessageBox.Show("Select an EULA file (.rtf) to review and verify.", "General Error");
            }
        }
    }

    /// <summary>
    /// Sets the font size of the EULA
    /// </summary>
    /// <param name="sender">The control sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void numEulaTextFontSize_ValueChanged(object sender, EventArgs e)
    {
        // The spinner has no decimal places, so the cast yields a whole number from 9 to 32.
        this.project.Options.EulaTextFontSize = (int) this.numEulaTextFontSize.Value;
    }

    /// <summary>
    /// This also runs when the Load binding changes Checked, not only when the user clicks the box.
    /// </summary>
    private void chkShowEula_CheckedChanged(object sender, EventArgs e)
    {
        this.SetOptions();
    }

    #endregion

    #region Logic
    /// <summary>Adjusts controls according to switches</summary>
    private void SetOptions()
    {
        // All three controls follow chkShowEula, while the review link stays enabled either way.
        this.txtEulaTextFilePath.Enabled = this.chkShowEula.Checked;
        this.cmdBrowseEula.Enabled = this.chkShowEula.Checked;
        this.numEulaTextFontSize.Enabled = this.chkShowEula.Checked;
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">Boolean flag detecting whether this instance is being disposed of currently</param>
    protected override void Dispose(bool disposing)
    {
        // components holds errorProvider1, which was created with this container, so disposing the
        // container also releases the error provider.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Designer
    /// <summary>
    /// Initializes the component
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EulaSettingsPanel));
        this.grpOptions = new System.Windows.Forms.GroupBox();
        this.lblFontUnit = new System.Windows.Forms.Label();
        this.lblFontSize = new System.Windows.Forms.Label();
        this.numEulaTextFontSize = new System.Windows.Forms.NumericUpDown();
        this.cmdDomainOwner = new System.Windows.Forms.Button();
        this.cmdBrowseEula = new System.Windows.Forms.Button();
        this.txtDomainOwner = new System.Windows.Forms.TextBox();
        this.txtEulaTextFilePath = new System.Windows.Forms.TextBox();
        this.chkUniqueDomainOwner = new System.Windows.Forms.CheckBox();
        this.chkCreateLog = new System.Windows.Forms.CheckBox();
        this.chkShowFullScreen = new System.Windows.Forms.CheckBox();
        this.chkSoftResetAfterInstallation = new System.Windows.Forms.CheckBox();
        this.chkWaitForUserTap = new System.Windows.Forms.CheckBox();
        this.lnkReviewEula = new System.Windows.Forms.LinkLabel();
        this.chkShowEula = new System.Windows.Forms.CheckBox();
        this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
        this.grpOptions.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numEulaTextFontSize)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
        this.SuspendLayout();
        // 
        // grpOptions
        // 
        this.grpOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.grpOptions.Controls.Add(this.lblFontUnit);
        this.grpOptions.Controls.Add(this.lblFontSize);
        this.grpOptions.Controls.Add(this.numEulaTextFontSize);
        this.grpOptions.Controls.Add(this.cmdDomainOwner);
        this.grpOptions.Controls.Add(this.cmdBrowseEula);
        this.grpOptions.Controls.Add(this.txtDomainOwner);
        this.grpOptions.Controls.Add(this.txtEulaTextFilePath);
        this.grpOptions.Controls.Add(this.chkUniqueDomainOwner);
        this.grpOptions.Controls.Add(this.chkCreateLog);
        this.grpOptions.Controls.Add(this.chkShowFullScreen);
        this.grpOptions.Controls.Add(this.chkSoftResetAfterInstallation);
        this.grpOptions.Controls.Add(this.chkWaitForUserTap);
        this.grpOptions.Controls.Add(this.lnkReviewEula);
        this.grpOptions.Controls.Add(this.chkShowEula);
        this.grpOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.grpOptions.Location = new System.Drawing.Point(13, 13);
        this.grpOptions.MinimumSize = new System.Drawing.Size(500, 90);
        this.grpOptions.Name = StringTable.Get(468028296);
        this.grpOptions.Size = new System.Drawing.Size(558, 228);
        this.grpOptions.TabIndex = 1;
        this.grpOptions.TabStop = false;
        this.grpOptions.Text = StringTable.Get(468028325);
        // 
        // lblFontUnit
        // 
        this.lblFontUnit.AutoSize = true;
        this.lblFontUnit.Location = new System.Drawing.Point(162, 133);
        this.lblFontUnit.Name = StringTable.Get(468045178);
        this.lblFontUnit.Size = new System.Drawing.Size(16, 13);
        this.lblFontUnit.TabIndex = 16;
        this.lblFontUnit.Text = StringTable.Get(468026112);
        // 
        // lblFontSize
        // 
        this.lblFontSize.AutoSize = true;
        this.lblFontSize.Location = new System.Drawing.Point(24, 132);
        this.lblFontSize.Name = "label1";
        this.lblFontSize.Size = new System.Drawing.Size(97, 13);
        this.lblFontSize.TabIndex = 17;
        this.lblFontSize.Text = StringTable.Get(468028353);
        // 
        // numEulaTextFontSize
        // 
        this.numEulaTextFontSize.Location = new System.Drawing.Point(122, 130);
        this.numEulaTextFontSize.Maximum = new decimal(new int[] { 32, 0, 0, 0 });
        this.numEulaTextFontSize.Minimum = new decimal(new int[] { 9, 0, 0, 0 });
        this.numEulaTextFontSize.Name = StringTable.Get(468028379);
        this.numEulaTextFontSize.Size = new System.Drawing.Size(39, 20);
        this.numEulaTextFontSize.TabIndex = 15;
        this.numEulaTextFontSize.Value = new decimal(new int[] { 9, 0, 0, 0 });
        this.numEulaTextFontSize.ValueChanged += new System.EventHandler(this.numEulaTextFontSize_ValueChanged);
        // 
        // cmdDomainOwner
        // 
        this.cmdDomainOwner.Enabled = false;
        this.cmdDomainOwner.Location = new System.Drawing.Point(324, 180);
        this.cmdDomainOwner.Name = StringTable.Get(468028415);
        this.cmdDomainOwner.Size = new System.Drawing.Size(24, 19);
        this.cmdDomainOwner.TabIndex = 8;
        this.cmdDomainOwner.Text = StringTable.Get(468042387);
        this.cmdDomainOwner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.cmdDomainOwner.UseVisualStyleBackColor = true;
        this.cmdDomainOwner.Visible = false;
        // 
        // cmdBrowseEula
        // 
        this.cmdBrowseEula.Location = new System.Drawing.Point(411, 106);
        this.cmdBrowseEula.Name = StringTable.Get(468027405);
        this.cmdBrowseEula.Size = new System.Drawing.Size(110, 23);
        this.cmdBrowseEula.TabIndex = 8;
        this.cmdBrowseEula.Text = StringTable.Get(468027435);
        this.cmdBrowseEula.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.cmdBrowseEula.UseVisualStyleBackColor = true;
        this.cmdBrowseEula.Click += new System.EventHandler(this.cmdBrowseEula_Click);
        // 
        // txtDomainOwner
        // 
        this.txtDomainOwner.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtDomainOwner.Enabled = false;
        this.txtDomainOwner.Location = new System.Drawing.Point(7, 181);
        this.txtDomainOwner.Name = StringTable.Get(468027462);
        this.txtDomainOwner.Size = new System.Drawing.Size(311, 20);
        this.txtDomainOwner.TabIndex = 7;
        this.txtDomainOwner.Visible = false;
        this.txtDomainOwner.TextChanged += new System.EventHandler(this.txtDomainOwner_TextChanged);
        // 
        // txtEulaTextFilePath
        // 
        this.txtEulaTextFilePath.BackColor = System.Drawing.SystemColors.Info;
        this.txtEulaTextFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtEulaTextFilePath.Location = new System.Drawing.Point(27, 107);
        this.txtEulaTextFilePath.Name = StringTable.Get(468027489);
        this.txtEulaTextFilePath.ReadOnly = true;
        this.txtEulaTextFilePath.Size = new System.Drawing.Size(378, 20);
        this.txtEulaTextFilePath.TabIndex = 7;
        // 
        // chkUniqueDomainOwner
        // 
        this.chkUniqueDomainOwner.AutoSize = true;
        this.chkUniqueDomainOwner.Enabled = false;
        this.chkUniqueDomainOwner.Location = new System.Drawing.Point(7, 163);
        this.chkUniqueDomainOwner.Name = StringTable.Get(468027515);
        this.chkUniqueDomainOwner.Size = new System.Drawing.Size(346, 17);
        this.chkUniqueDomainOwner.TabIndex = 0;
        this.chkUniqueDomainOwner.Text = StringTable.Get(468027566);
        this.chkUniqueDomainOwner.UseVisualStyleBackColor = true;
        this.chkUniqueDomainOwner.Visible = false;
        // 
        // chkCreateLog
        // 
        this.chkCreateLog.AutoSize = true;
        this.chkCreateLog.Enabled = false;
        this.chkCreateLog.Location = new System.Drawing.Point(7, 207);
        this.chkCreateLog.Name = StringTable.Get(468027644);
        this.chkCreateLog.Size = new System.Drawing.Size(303, 17);
        this.chkCreateLog.TabIndex = 0;
        this.chkCreateLog.Text = StringTable.Get(468027680);
        this.chkCreateLog.UseVisualStyleBackColor = true;
        this.chkCreateLog.Visible = false;
        // 
        // chkShowFullScreen
        // 
        this.chkShowFullScreen.AutoSize = true;
        this.chkShowFullScreen.Location = new System.Drawing.Point(7, 21);
        this.chkShowFullScreen.Name = StringTable.Get(468027749);
        this.chkShowFullScreen.Size = new System.Drawing.Size(276, 17);
        this.chkShowFullScreen.TabIndex = 5;
        this.chkShowFullScreen.Text = StringTable.Get(468027778);
        this.chkShowFullScreen.UseVisualStyleBackColor = true;
        // 
        // chkSoftResetAfterInstallation
        // 
        this.chkSoftResetAfterInstallation.AutoSize = true;
        this.chkSoftResetAfterInstallation.Location = new System.Drawing.Point(7, 67);
        this.chkSoftResetAfterInstallation.Name = StringTable.Get(468027842);
        this.chkSoftResetAfterInstallation.Size = new System.Drawing.Size(201, 17);
        this.chkSoftResetAfterInstallation.TabIndex = 4;
        this.chkSoftResetAfterInstallation.Text = StringTable.Get(468027879);
        this.chkSoftResetAfterInstallation.UseVisualStyleBackColor = true;
        // 
        // chkWaitForUserTap
        // 
        this.chkWaitForUserTap.AutoSize = true;
        this.chkWaitForUserTap.Location = new System.Drawing.Point(7, 44);
        this.chkWaitForUserTap.Name = StringTable.Get(468030998);
        this.chkWaitForUserTap.Size = new System.Drawing.Size(223, 17);
        this.chkWaitForUserTap.TabIndex = 3;
        this.chkWaitForUserTap.Text = StringTable.Get(468031027);
        this.chkWaitForUserTap.UseVisualStyleBackColor = true;
        // 
        // lnkReviewEula
        // 
        this.lnkReviewEula.AutoSize = true;
        this.lnkReviewEula.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lnkReviewEula.Location = new System.Drawing.Point(237, 91);
        this.lnkReviewEula.Name = StringTable.Get(468031075);
        this.lnkReviewEula.Size = new System.Drawing.Size(52, 13);
        this.lnkReviewEula.TabIndex = 2;
        this.lnkReviewEula.TabStop = true;
        this.lnkReviewEula.Text = StringTable.Get(468031098);
        this.lnkReviewEula.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkReviewEula_LinkClicked);
        // 
        // chkShowEula
        // 
        this.chkShowEula.AutoSize = true;
        this.chkShowEula.Location = new System.Drawing.Point(7, 90);
        this.chkShowEula.Name = StringTable.Get(468031112);
        this.chkShowEula.Size = new System.Drawing.Size(232, 17);
        this.chkShowEula.TabIndex = 1;
        this.chkShowEula.Text = StringTable.Get(468031135);
        this.chkShowEula.UseVisualStyleBackColor = true;
        this.chkShowEula.CheckedChanged += new System.EventHandler(this.chkShowEula_CheckedChanged);
        // 
        // errorProvider1
        // 
        this.errorProvider1.BlinkRate = 500;
        this.errorProvider1.ContainerControl = this;
        // 
        // EulaSettingsPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(584, 254);
        this.Controls.Add(this.grpOptions);
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = StringTable.Get(468031180);
        this.Padding = new System.Windows.Forms.Padding(10);
        this.Text = StringTable.Get(468031210);
        this.Load += new System.EventHandler(this.EulaSettingsPanel_Load);
        this.grpOptions.ResumeLayout(false);
        this.grpOptions.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numEulaTextFontSize)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
        this.ResumeLayout(false);
    }
    #endregion
}
