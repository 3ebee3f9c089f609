/*
 * Collects a project type, a project name and a project file location, then creates and saves the
 * project. While the name is typed, GetDefaultPath rebuilds the proposed path from the
 * destinationPath field and the name. The folder browser replaces destinationPath and rebuilds the
 * path the same way. On OK the path is validated and any existing file is deleted after the user
 * confirms. Then either a Project or a CABProject is created, named, saved to the path and kept
 * for GetProject. DialogResult becomes OK only after a successful save, so callers should read
 * GetProject only in that case.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Resources;

using PeltaLin;

/// <summary>
/// The add project form.
/// </summary>
public sealed class NewProjectForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TextBox txtProjectName;
    private System.Windows.Forms.Label lblProjectName;
    private System.Windows.Forms.TextBox txtPath;
    private System.Windows.Forms.Label lblPath;
    private System.Windows.Forms.Button btnOpenDirectory;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.GroupBox grpProjectType;
    private System.Windows.Forms.RadioButton btnCreateCabProject;
    private System.Windows.Forms.RadioButton btnCreateNormalProject;

    /// <summary>
    /// Name<see cref="IProject"/>
    /// </summary>
    private PeltaLin.Core.IProject addProject;

    /// <summary>
    /// Defines the destinationPath.
    /// </summary>
    private string destinationPath = string.Empty;
    /// <summary>
    /// Initializes a new instance of the <see cref="NewProjectForm"/> class.
    /// </summary>
    public NewProjectForm()
    {
        this.InitializeComponent();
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewProjectForm));
        this.txtProjectName = new System.Windows.Forms.TextBox();
        this.lblProjectName = new System.Windows.Forms.Label();
        this.txtPath = new System.Windows.Forms.TextBox();
        this.lblPath = new System.Windows.Forms.Label();
        this.btnOpenDirectory = new System.Windows.Forms.Button();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnOK = new System.Windows.Forms.Button();
        this.grpProjectType = new System.Windows.Forms.GroupBox();
        this.btnCreateCabProject = new System.Windows.Forms.RadioButton();
        this.btnCreateNormalProject = new System.Windows.Forms.RadioButton();
        this.grpProjectType.SuspendLayout();
        this.SuspendLayout();
        // 
        // txtProjectName
        // 
        this.txtProjectName.Location = new System.Drawing.Point(15, 83);
        this.txtProjectName.MaxLength = 100;
        this.txtProjectName.Name = "txtProjectName";
        this.txtProjectName.Size = new System.Drawing.Size(487, 20);
        this.txtProjectName.TabIndex = 1;
        this.txtProjectName.TextChanged += new System.EventHandler(this.TxtProjectName_TextChanged);
        this.txtProjectName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtProjectName_KeyPress);
        // 
        // lblProjectName
        // 
        this.lblProjectName.AutoSize = true;
        this.lblProjectName.Location = new System.Drawing.Point(12, 67);
        this.lblProjectName.Name = "lblProjectName";
        this.lblProjectName.Size = new System.Drawing.Size(71, 13);
        this.lblProjectName.TabIndex = 2;
        this.lblProjectName.Text = "Project name:";
        // 
        // txtPath
        // 
        this.txtPath.Location = new System.Drawing.Point(16, 122);
        this.txtPath.Name = "txtPath";
        this.txtPath.Size = new System.Drawing.Size(453, 20);
        this.txtPath.TabIndex = 3;
        // 
        // lblPath
        // 
        this.lblPath.AutoSize = true;
        this.lblPath.Location = new System.Drawing.Point(12, 106);
        this.lblPath.Name = "lblPath";
        this.lblPath.Size = new System.Drawing.Size(84, 13);
        this.lblPath.TabIndex = 2;
        this.lblPath.Text = "Project location:";
        // 
        // btnOpenDirectory
        // 
        this.btnOpenDirectory.Location = new System.Drawing.Point(476, 122);
        this.btnOpenDirectory.Name = "btnOpenDirectory";
        this.btnOpenDirectory.Size = new System.Drawing.Size(26, 19);
        this.btnOpenDirectory.TabIndex = 4;
        this.btnOpenDirectory.Text = "...";
        this.btnOpenDirectory.UseVisualStyleBackColor = true;
        this.btnOpenDirectory.Click += new System.EventHandler(this.BtnOpenDirectory_Click);
        // 
        // groupBox1
        // 
        this.groupBox1.Location = new System.Drawing.Point(-7, 141);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(560, 10);
        this.groupBox1.TabIndex = 5;
        this.groupBox1.TabStop = false;
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(427, 157);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 6;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
        // 
        // btnOK
        // 
        this.btnOK.Location = new System.Drawing.Point(346, 157);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 7;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
        // 
        // grpProjectType
        // 
        this.grpProjectType.Controls.Add(this.btnCreateCabProject);
        this.grpProjectType.Controls.Add(this.btnCreateNormalProject);
        this.grpProjectType.Location = new System.Drawing.Point(15, 12);
        this.grpProjectType.Name = "grpProjectType";
        this.grpProjectType.Size = new System.Drawing.Size(487, 49);
        this.grpProjectType.TabIndex = 12;
        this.grpProjectType.TabStop = false;
        this.grpProjectType.Text = "Project type";
        // 
        // btnCreateCabProject
        // 
        this.btnCreateCabProject.AutoSize = true;
        this.btnCreateCabProject.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnCreateCabProject.Location = new System.Drawing.Point(271, 19);
        this.btnCreateCabProject.Name = "btnCreateCabProject";
        this.btnCreateCabProject.Size = new System.Drawing.Size(88, 17);
        this.btnCreateCabProject.TabIndex = 10;
        this.btnCreateCabProject.Text = "CAB project";
        this.btnCreateCabProject.UseVisualStyleBackColor = true;
        // 
        // btnCreateNormalProject
        // 
        this.btnCreateNormalProject.AutoSize = true;
        this.btnCreateNormalProject.Checked = true;
        this.btnCreateNormalProject.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.btnCreateNormalProject.Location = new System.Drawing.Point(6, 19);
        this.btnCreateNormalProject.Name = "btnCreateNormalProject";
        this.btnCreateNormalProject.Size = new System.Drawing.Size(166, 17);
        this.btnCreateNormalProject.TabIndex = 9;
        this.btnCreateNormalProject.TabStop = true;
        this.btnCreateNormalProject.Text = "Mobile device installer project";
        this.btnCreateNormalProject.UseVisualStyleBackColor = true;
        // 
        // NewProjectForm
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(509, 183);
        this.Controls.Add(this.grpProjectType);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this.btnOpenDirectory);
        this.Controls.Add(this.txtPath);
        this.Controls.Add(this.lblPath);
        this.Controls.Add(this.lblProjectName);
        this.Controls.Add(this.txtProjectName);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "NewProjectForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "New Project";
        this.grpProjectType.ResumeLayout(false);
        this.grpProjectType.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Handles the TextChanged event of the project name box.
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/>.</param>
    /// <param name="e">The e<see cref="EventArgs"/>.</param>
    void TxtProjectName_TextChanged(object sender, EventArgs e)
    {
        // Every change to the name overwrites the location box, so any path typed by hand is
        // replaced as soon as the name changes.
        this.txtPath.Text = this.GetDefaultPath();
    }

    /// <summary>
    /// Gets the default path used when the destination directory has not been specified.
    /// </summary>
    /// <returns>Name<see cref="string"/></returns>
    private string GetDefaultPath()
    {
        string returnPath = string.Empty;
        string newProjectName = Localization.RESOURCEMANAGER.GetString("ProjectProperties_newProject_Text");
        // The trimmed name is used, so a name of only spaces counts as empty and falls back to the
        // localized default name.
        string projectName = this.txtProjectName.Text.Trim();

        if (string.IsNullOrEmpty(projectName))
        {
            projectName = newProjectName;
        }

        // test with a default directory
        if (string.IsNullOrEmpty(this.destinationPath))
        {
            // The default base folder is made only once, under the user's Personal folder, and
            // only when no folder has been chosen yet.
            this.destinationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Localization.RESOURCEMANAGER.GetString("AddProjectForm_automaticRootFolderName_Text"));
        }

        // The name gives both a subfolder and the file name. With base "C:\Docs\Root" and name
        // "App" the result is "C:\Docs\Root\App\App.mpkgproj". With "my.app",
        // GetFileNameWithoutExtension gives folder "my" and ChangeExtension gives "my.mpkgproj".
        returnPath = Path.Combine(this.destinationPath, Path.GetFileNameWithoutExtension(projectName));
        returnPath = Path.Combine(returnPath, Path.ChangeExtension(projectName, "mpkgproj"));

        return returnPath;
    }

    /// <summary>
    /// Handles the KeyPress event of the project name box.
    /// </summary>
    /// <param name="sender">Name<see cref="object"/>The sender.</param>
    /// <param name="e">Name<see cref="KeyPressEventArgs"/>The e.</param>
    private void TxtProjectName_KeyPress(object sender, KeyPressEventArgs e)
    {
        // verifies that the pressed key is valid for a file name
        if (!char.IsControl(e.KeyChar) && !char.IsLetterOrDigit(e.KeyChar))
        {
            // Letters, digits and control keys such as Backspace skip this check. Any other key is
            // compared with the platform's invalid file name characters, and a match is cleared
            // and marked handled so it never reaches the box.
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                if (e.KeyChar == invalidChar)
                {
                    e.KeyChar = '\0';
                    e.Handled = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The RemoveInvalidFileNameChars.
    /// </summary>
    /// <param name="fileName">The fileName<see cref="string"/>.</param>
    /// <returns>The <see cref="string"/>.</returns>
    public string RemoveInvalidFileNameChars(string fileName)
    {
        // Null or empty input is returned unchanged. Otherwise each invalid character is removed
        // wherever it occurs, so "a:b?" on Windows becomes "ab".
        if (!string.IsNullOrEmpty(fileName))
        {
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                if (fileName.IndexOf(invalidChar) >= 0)
                {
                    fileName = fileName.Replace(invalidChar.ToString(), string.Empty);
                }
            }
        }

        return fileName;
    }

    /// <summary>
    /// Returns the created project.
    /// </summary>
    /// <returns><see cref="IProject"/></returns>
    public PeltaLin.Core.IProject GetProject()
    {
        return this.addProject;
    }

    /// <summary>
    /// Handles the Click event of the Validate button.
    /// </summary>
    /// <param name="sender">name<see cref="object"/></param>
    /// <param name="e">name<see cref="EventArgs"/></param>
    private void BtnOK_Click(object sender, EventArgs e)
    {
        bool canCreate = true;

        // The path is checked before any file is touched. An invalid path only shows a message and
        // leaves the dialog open.
        if (this.CheckDestinationPathValue(this.txtPath.Text))
        {
            // if the selected file already exists, prompts the user for overwriting
            if (File.Exists(this.txtPath.Text))
            {
                // The second button, No, is the default, so pressing Enter does not overwrite an
                // existing project file.
                DialogResult answer = MessageBox.Show(Localization.RESOURCEMANAGER.GetString("AddProjectForm_destinationPathAlreadyExists_Msg"), Localization.RESOURCEMANAGER.GetString("Peltalinfullscreenmessagebox_okbuttontext_Text"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                if (answer == DialogResult.Yes)
                {
                    try
                    {
                        // The old file is deleted before saving. If deleting fails, canCreate
                        // stops creation and the dialog stays open.
                        File.Delete(this.txtPath.Text);
                    }
                    catch
                    {
                        canCreate = false;
                        MessageBox.Show(string.Format(Localization.RESOURCEMANAGER.GetString("AddProjectForm_canNotDeleteFile_Msg"), this.txtPath.Text), Localization.RESOURCEMANAGER.GetString("Peltalinfullscreenmessagebox_okbuttontext_Text"));
                    }
                }
                else
                {
                    // Answering No leaves the dialog open so the user can change the name or
                    // folder.
                    canCreate = false;
                }
            }

            if (canCreate)
            {
                try
                {
                    //Normal Project Creation
                    if (this.btnCreateNormalProject.Checked)
                    {
                        this.addProject = new PeltaLin.Project();
                    }
                    else
                    {
                        // A CAB project takes the typed name as both company and application name
                        // and gets a fixed install directory, before the shared Name and
                        // DestinationPath settings below.
                        PeltaLin.CABManagement.CABProject cabProject = new PeltaLin.CABManagement.CABProject();
                        cabProject.CompanyName = this.txtProjectName.Text;
                        cabProject.AppName = this.txtProjectName.Text;
                        cabProject.InstallDir = @"\Program Files\YOUR_APPLICATION";
                        this.addProject = cabProject;
                    }
                    
                    this.addProject.Name = this.txtProjectName.Text;
                    this.addProject.DestinationPath = this.txtPath.Text;
                    // The project is saved to the full file path from the location box, and the
                    // same value is stored as its DestinationPath.
                    this.addProject.Save(this.txtPath.Text);

                    // dialog result : doesn't create a new project if user has clicked Cancel
                    this.DialogResult = DialogResult.OK;
                    // Close runs only after Save returns. Any exception from creating or saving
                    // goes to the catch below, shows a message and keeps the dialog open.
                    this.Close();                        
                }
                catch (Exception)
                {
                    MessageBox.Show(string.Format(Localization.RESOURCEMANAGER.GetString("AddProjectForm_canNotCreateProject_Msg"), this.txtPath.Text), Localization.RESOURCEMANAGER.GetString("Peltalinfullscreenmessagebox_okbuttontext_Text"));
                }
            }
        }
        else
        {
            MessageBox.Show(string.Format(Localization.RESOURCEMANAGER.GetString("AddProjectForm_destinationPathNotValid_Msg"), this.txtPath.Text), Localization.RESOURCEMANAGER.GetString("Peltalinfullscreenmessagebox_okbuttontext_Text"));
        }
    }

    /// <summary>
    /// Checks the value of whether the destination path is valid.
    /// </summary>
    /// <param name="destinationPath">Name<see cref="string"/></param>
    /// <returns>Name<see cref="bool"/></returns>
    private bool CheckDestinationPathValue(string destinationPath)
    {
        bool returnValue = false;

        // Null, empty and whitespace-only paths are rejected at once.
        if (!string.IsNullOrEmpty(destinationPath) && destinationPath.Trim().Length > 0)
        {
            string root = string.Empty;
            string file = string.Empty;

            try
            {
                // GetPathRoot returns an empty root for relative paths, so "Docs\a.mpkgproj" fails
                // while "C:\Docs\a.mpkgproj" passes with root "C:\" and file "a.mpkgproj".
                root = Path.GetPathRoot(destinationPath);
                file = Path.GetFileName(destinationPath);
            }
            catch (ArgumentException)
            {
                // If either call throws, root or file stays empty and the check below fails.
                returnValue = false;
            }


            // A path ending in a separator has an empty file name and is rejected. Both parts must
            // also be free of invalid path and file name characters.
            if (!string.IsNullOrEmpty(file)
                && !string.IsNullOrEmpty(root)
                && (file.Trim().Length > 0)
                && (root.Trim().Length > 0)
                && (root.IndexOfAny(Path.GetInvalidPathChars()) == -1)
                && (file.IndexOfAny(Path.GetInvalidFileNameChars()) == -1))
            {
                returnValue = true;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Handles the Click event of the Cancel button.
    /// </summary>
    /// <param name="sender">Name<see cref="object"/></param>
    /// <param name="e">Name<see cref="EventArgs"/></param>
    private void BtnCancel_Click(object sender, EventArgs e)
    {
        // The Cancel button's DialogResult is Cancel, so the caller sees Cancel and addProject
        // stays null.
        this.Close();
    }

    /// <summary>
    /// Handles the Click event of the OpenDirectory button.
    /// </summary>
    /// <param name="sender">Name<see cref="object"/></param>
    /// <param name="e">Name<see cref="EventArgs"/></param>
    private void BtnOpenDirectory_Click(object sender, EventArgs e)
    {
        FolderBrowserDialog folderBrowseDialog = new FolderBrowserDialog();
        // Browsing starts at the user's Personal folder, and new folders may be created.
        folderBrowseDialog.RootFolder = Environment.SpecialFolder.Personal;
        folderBrowseDialog.Description = Localization.RESOURCEMANAGER.GetString("AddProjectForm_selectDirectoryWhereCreateProject_Text");
        folderBrowseDialog.ShowNewFolderButton = true;

        if (folderBrowseDialog.ShowDialog() == DialogResult.OK)
        {
            this.destinationPath = folderBrowseDialog.SelectedPath;
            // The chosen folder becomes the base, and the path is rebuilt with the current name.
            this.txtPath.Text = this.GetDefaultPath();
        }
        folderBrowseDialog.Dispose();
    }
}
