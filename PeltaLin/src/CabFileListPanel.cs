/*
 * Keeps a list box in step with the active project's AdditionalCABFiles list. On load the box is
 * filled from that list. The add button appends each newly chosen CAB path to both the list and
 * the box, and the remove button deletes the same index from both. Because removal uses the list
 * box index to find the project entry, the two collections must keep the same count and order. The
 * active project must be a CABProject each time a handler reads it.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using PeltaLin.CABManagement;

/// <summary>
/// Docked panel listing the additional CAB files installed with the package.
/// </summary>
public sealed class CabFileListPanel : DockContent
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ListBox filesListBox;
    private System.Windows.Forms.Button addFileButton;
    private System.Windows.Forms.Button removeFileButton;
    private System.Windows.Forms.Label label1;


    /// <summary>Creates a new instance of this class.</summary>
    public CabFileListPanel()
    {
        this.InitializeComponent();        
    }

    #region Dispose
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
    #endregion

    #region UI methods

    /// <summary>
    /// Prompts the user for selecting CAB files
    /// </summary>
    /// <param name="sender">The button sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void addFileButton_Click(object sender, System.EventArgs e)
	{
		// The using block disposes the dialog once it closes, whether the user confirms or
		// cancels.
		using (OpenFileDialog openFile = new OpenFileDialog())
		{
            openFile.Filter = "Cabinet Files|*.CAB";
				// With Multiselect set, FileNames can hold several paths, and the loop handles
				// each one in turn.
				openFile.Multiselect = true;

            if (openFile.ShowDialog() == DialogResult.OK)
            {
				foreach (string filePath in openFile.FileNames)
				{
					// A path already shown in the box is skipped, so the same string is added only
					// once; string equality here is exact and case-sensitive.
					if (! this.filesListBox.Items.Contains(filePath))
					{
                        CABFile newCab = new CABFile();
                        newCab.FilePath = filePath;

						(AppHost.GetInstance().GetActiveProject() as CABProject).AdditionalCABFiles.Add(newCab);
						// The project list grows first and the box second, so the new entry sits
						// at the same index in both.
						this.filesListBox.Items.Add(filePath);
					}
				}
			}
		}
	}

    /// <summary>
    /// Removes the selected CAB file from the current project
    /// </summary>
    /// <param name="sender">The button sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
	private void removeFileButton_Click(object sender, System.EventArgs e)
	{
		// SelectedIndex is -1 when no row is selected, so the click then does nothing.
		if (this.filesListBox.SelectedIndex>=0)
		{
			(AppHost.GetInstance().GetActiveProject() as CABProject).AdditionalCABFiles.RemoveAt(this.filesListBox.SelectedIndex);
			// SelectedIndex is read again here, after the project entry is gone but before the row
			// is removed, so it still names the same position in both collections.
			this.filesListBox.Items.RemoveAt(this.filesListBox.SelectedIndex);
		}

	}

    /// <summary>Loads any CAB files associated with the project that is currently open.</summary>
    /// <param name="sender">The form sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
	private void CabFileListPanel_Load(object sender, System.EventArgs e)
	{
		// The box is filled in the project list's order, which is the order the remove handler
		// depends on.
		foreach (CABFile cabFile in (AppHost.GetInstance().GetActiveProject() as CABProject).AdditionalCABFiles)
		{
			this.filesListBox.Items.Add(cabFile.FilePath);
		}
	}
    #endregion

    #region Layout
    /// <summary>
    /// Layout
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CabFileListPanel));
        this.filesListBox = new System.Windows.Forms.ListBox();
        this.addFileButton = new System.Windows.Forms.Button();
        this.removeFileButton = new System.Windows.Forms.Button();
        this.label1 = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // filesListBox
        // 
        this.filesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.filesListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.filesListBox.FormattingEnabled = true;
        this.filesListBox.Location = new System.Drawing.Point(12, 25);
        this.filesListBox.Name = "filesListBox";
        this.filesListBox.Size = new System.Drawing.Size(366, 197);
        this.filesListBox.TabIndex = 0;
        // 
        // addFileButton
        // 
        this.addFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.addFileButton.Location = new System.Drawing.Point(172, 230);
        this.addFileButton.Name = "addFileButton";
        this.addFileButton.Size = new System.Drawing.Size(97, 25);
        this.addFileButton.TabIndex = 1;
        this.addFileButton.Text = "Add File ...";
        this.addFileButton.UseVisualStyleBackColor = true;
        this.addFileButton.Click += new System.EventHandler(this.addFileButton_Click);
        // 
        // removeFileButton
        // 
        this.removeFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.removeFileButton.Location = new System.Drawing.Point(287, 231);
        this.removeFileButton.Name = "removeFileButton";
        this.removeFileButton.Size = new System.Drawing.Size(90, 23);
        this.removeFileButton.TabIndex = 2;
        this.removeFileButton.Text = "Remove File";
        this.removeFileButton.UseVisualStyleBackColor = true;
        this.removeFileButton.Click += new System.EventHandler(this.removeFileButton_Click);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(12, 6);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(495, 13);
        this.label1.TabIndex = 3;
        this.label1.Text = "Select the Microsoft Windows CAB file that needs to be installed with the package" +
            ".";
        // 
        // CabFileListPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(390, 262);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.removeFileButton);
        this.Controls.Add(this.addFileButton);
        this.Controls.Add(this.filesListBox);
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "AdditionalCabFilesDialog";
        this.Text = "Configure Additional CAB files";
        this.Load += new System.EventHandler(this.CabFileListPanel_Load);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
