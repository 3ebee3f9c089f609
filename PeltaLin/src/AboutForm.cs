using System;
using System.Windows.Forms;

/// <summary>
/// About box showing the product logo, title and description.
/// </summary>
public sealed class AboutForm : Form
{
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.PictureBox logo;
	private System.Windows.Forms.Panel splitterPanel;
    private System.Windows.Forms.Panel lowerPanel;
    private System.Windows.Forms.Button disclaimerButton;
    private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.Label lbl_Title;
	private System.Windows.Forms.Label lbl_Desc;

    /// <summary>Default constructor</summary>
    public AboutForm()
    {
        this.InitializeComponent();
	}

    #region Dispose
    /// <summary>
    /// Prevents the window from being minimized or moved
    /// </summary>
    /// <param name="m">Message being passed onto the window procedure</param>
    protected override void WndProc(ref Message m)
    {
        // 0x112 is WM_SYSCOMMAND. The low four bits of WParam are used by the system, so they are
        // masked off before comparing the command.
        if(m.Msg == 0x112)
        {
            int i = m.WParam.ToInt32() & 0xFFF0;

            // 0xF020 is SC_MINIMIZE and is compared without the mask. 0xF010 is SC_MOVE and is
            // compared after masking, which also catches a move started by dragging the title bar.
            // Setting the result and returning without calling the base handler swallows these
            // commands.
            if(m.WParam.ToInt32() == 0xF020 || i == 0xF010)
            {
                m.Result = IntPtr.Zero;
                return;
            }
        }
        base.WndProc(ref m);
    }

    /// <summary>
    /// Lets every close request through
    /// </summary>
    /// <param name="sender">The button sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void AboutForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        e.Cancel=false;
    }

    /// <summary>
    /// Handles a mouse press on the form; no action is taken
    /// </summary>
    /// <param name="sender">The form sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void AboutForm_MouseDown(object sender, MouseEventArgs e)
    {
    }

    /// <summary>
    /// Handles the start of a resize request; no action is taken
    /// </summary>
    /// <param name="sender">The form sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void AboutForm_ResizeBegin(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Handles a resize of the form; no action is taken
    /// </summary>
    /// <param name="sender">The form sending this request</param>
    /// <param name="e">Arguments passed to this event</param>
    private void AboutForm_Resize(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Returns the picture box showing the logo
    /// </summary>
    /// <returns>The logo picture box</returns>
    public PictureBox GetLogoPictureBox()
    {
        // The caller gets the control itself, not a copy, so changes made through it show on the
        // form.
        return this.logo;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">Boolean flag detecting whether this instance is being disposed of currently</param>
    protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}
		base.Dispose(disposing);
	}
    #endregion

    #region Layout
    /// <summary>
    /// Initializes the component
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
        this.lowerPanel = new System.Windows.Forms.Panel();
        this.disclaimerButton = new System.Windows.Forms.Button();
        this.okButton = new System.Windows.Forms.Button();
        this.splitterPanel = new System.Windows.Forms.Panel();
        this.logo = new System.Windows.Forms.PictureBox();
        this.lbl_Title = new System.Windows.Forms.Label();
        this.lbl_Desc = new System.Windows.Forms.Label();
        this.lowerPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
        this.SuspendLayout();
        // 
        // lowerPanel
        // 
        this.lowerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
        this.lowerPanel.Controls.Add(this.disclaimerButton);
        this.lowerPanel.Controls.Add(this.okButton);
        this.lowerPanel.Location = new System.Drawing.Point(0, 314);
        this.lowerPanel.Name = "lowerPanel";
        this.lowerPanel.Size = new System.Drawing.Size(497, 48);
        this.lowerPanel.TabIndex = 1;
        // 
        // disclaimerButton
        // 
        this.disclaimerButton.Location = new System.Drawing.Point(398, 11);
        this.disclaimerButton.Name = "disclaimerButton";
        this.disclaimerButton.Size = new System.Drawing.Size(74, 22);
        this.disclaimerButton.TabIndex = 1;
        this.disclaimerButton.Text = "Disclaimer";
        this.disclaimerButton.UseVisualStyleBackColor = true;
        // 
        // okButton
        // 
        this.okButton.Location = new System.Drawing.Point(310, 10);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(74, 22);
        this.okButton.TabIndex = 0;
        this.okButton.Text = "Close";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        // 
        // logo
        // 
        this.logo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("logo.BackgroundImage")));
        this.logo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.logo.Location = new System.Drawing.Point(0, 0);
        this.logo.Name = "logo";
        this.logo.Size = new System.Drawing.Size(184, 311);
        this.logo.TabIndex = 0;
        this.logo.TabStop = false;
        // 
        // splitterPanel
        // 
        this.splitterPanel.BackColor = System.Drawing.Color.LightGray;
        this.splitterPanel.Location = new System.Drawing.Point(0, 310);
        this.splitterPanel.Name = "splitterPanel";
        this.splitterPanel.Size = new System.Drawing.Size(497, 4);
        this.splitterPanel.TabIndex = 2;
        // 
        // lbl_Title
        // 
        this.lbl_Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbl_Title.Location = new System.Drawing.Point(201, 9);
        this.lbl_Title.Name = "lbl_Title";
        this.lbl_Title.Size = new System.Drawing.Size(284, 51);
        this.lbl_Title.TabIndex = 3;
        this.lbl_Title.Text = "PeltaLin";
        // 
        // lbl_Desc
        // 
        this.lbl_Desc.Location = new System.Drawing.Point(204, 75);
        this.lbl_Desc.Name = "label1";
        this.lbl_Desc.Size = new System.Drawing.Size(281, 149);
        this.lbl_Desc.TabIndex = 4;
        this.lbl_Desc.Text = resources.GetString(StringTable.Get(468030626));
        // 
        // AboutForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(497, 361);
        this.Controls.Add(this.lbl_Desc);
        this.Controls.Add(this.lbl_Title);
        this.Controls.Add(this.splitterPanel);
        this.Controls.Add(this.lowerPanel);
        this.Controls.Add(this.logo);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.Name = "AboutDialog";
        this.Text = "About PeltaLin";
        this.ResizeBegin += new System.EventHandler(this.AboutForm_ResizeBegin);
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutForm_MouseDown);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AboutForm_FormClosing);
        this.Resize += new System.EventHandler(this.AboutForm_Resize);
        this.lowerPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion
}
