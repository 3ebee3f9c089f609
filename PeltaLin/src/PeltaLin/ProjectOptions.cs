namespace PeltaLin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Xml.Serialization;

    /// <summary>
    /// Project options definition
    /// </summary>
    public class ProjectOptions
    {

        private bool _waitForUserTap;
        private bool _softResetAfterInstallation;
        private bool _showFullScreen;
        private bool _showEula;
        private bool _createLog;
        private bool _launchAfterInstallation;
        private string _launchAfterInstallationFilePath;
        private string _eulaTextFilePath;
        private string _bannerImagePath;
        private ControlLocation _bannerRectangle;
        private ControlLocation _statusInfoRectangle;


        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectOptions"/> class.
        /// </summary>
        public ProjectOptions()
        {
            _waitForUserTap = false;
            _softResetAfterInstallation = false;
            _showFullScreen = false;
            _showEula = false;
            _createLog = false;
            // EulaTextFilePath starts empty, while BannerImagePath and LaunchAfterInstallationPath
            // start null.
            _eulaTextFilePath = string.Empty;
            _bannerRectangle = new ControlLocation();
            _statusInfoRectangle = new ControlLocation();


            // Default banner on the 240x320 screen spans x 5..235 and y 5..45, which leaves a 5 px
            // margin on each side.
            _bannerRectangle.Y = 5;
            _bannerRectangle.X = 5;
            _bannerRectangle.Height = 40;
            _bannerRectangle.Width = 230;

            // Status area starts 15 px below the banner (45 to 60) and ends at y 110, with the
            // same width and margins as the banner.
            _statusInfoRectangle.Y = 60;
            _statusInfoRectangle.X = 5;
            _statusInfoRectangle.Height = 50;
            _statusInfoRectangle.Width = 230;

            // Default target screen. Both rectangles above fit inside it.
            ScreenSize = new Size(240, 320);
            CenterHorizontally = false;
            AdditionalBannerImagePaths = new List<string>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether to wait for user input on successful installation.
        /// </summary>
        /// <value><c>true</c> if wait for user tap; otherwise, <c>false</c>.</value>
        [XmlElement]
        public bool WaitForUserTap
        {
            get
            {
                return _waitForUserTap;
            }
            set
            {
                _waitForUserTap = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to soft reset after installation.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if soft reset after installation; otherwise, <c>false</c>.
        /// </value>
        [XmlElement()]
        public bool SoftResetAfterInstallation
        {
            get
            {
                return _softResetAfterInstallation;
            }
            set
            {
                _softResetAfterInstallation = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show installation window in fullscreen.
        /// </summary>
        /// <value><c>true</c> if show full screen; otherwise, <c>false</c>.</value>
        [XmlElement]
        public bool ShowFullScreen
        {
            get
            {
                return _showFullScreen;
            }
            set
            {
                _showFullScreen = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show eula for the installation.
        /// </summary>
        /// <value><c>true</c> if show eula; otherwise, <c>false</c>.</value>
        [XmlElement]
        public bool ShowEula
        {
            get
            {
                return _showEula;
            }
            set
            {
                _showEula = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to create log.
        /// </summary>
        /// <value><c>true</c> if create log; otherwise, <c>false</c>.</value>
        [XmlElement]
        public bool CreateLog
        {
            get
            {
                return _createLog;
            }
            set
            {
                _createLog = value;
            }
        }

        /// <summary>
        /// Gets or sets the eula text file path.
        /// </summary>
        /// <value>The eula text file path.</value>
        [XmlElement]
        public string EulaTextFilePath
        {
            get
            {
                return _eulaTextFilePath;
            }
            set
            {
                _eulaTextFilePath = value;
            }
        }

        /// <summary>
        /// Designates the location rectangle of the banner image
        /// </summary>
        /// <value></value>
        [XmlElement]
        public ControlLocation BannerLocation
        {
            get
            {
                return _bannerRectangle;
            }
            set
            {
                _bannerRectangle = value;
            }
        }



        /// <summary>
        /// Gets or sets the status info location.
        /// </summary>
        /// <value>The status info location.</value>
        [XmlElement]
        public ControlLocation StatusInfoLocation
        {
            get
            {
                return _statusInfoRectangle;
            }
            set
            {
                _statusInfoRectangle = value;
            }
        }



        /// <summary>
        /// Gets or sets the size of the screen.
        /// </summary>
        /// <value>The size of the screen.</value>
        [XmlElement]
        public Size ScreenSize
        {
            // Size is a struct, so each options object holds its own copy. XmlSerializer stores
            // its Width and Height.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [center horizontally].
        /// </summary>
        /// <value><c>true</c> if [center horizontally]; otherwise, <c>false</c>.</value>
        [XmlElement]
        public bool CenterHorizontally
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the banner image path.
        /// </summary>
        /// <value>The banner image path.</value>
        [XmlElement]
        public string BannerImagePath
        {
            get
            {
                return _bannerImagePath;
            }
            set
            {
                _bannerImagePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the additional banner image paths.
        /// </summary>
        /// <value>The additional banner image paths.</value>
        [XmlElement]
        public List<string> AdditionalBannerImagePaths
        {
            // Assigned in the constructor, so AddBackgroundImagePath and RemoveBackgroundImagePath
            // always have a list.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [launch application after installation].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [launch application]; otherwise, <c>false</c>.
        /// </value>
        [XmlElement]
        public bool LaunchAfterInstallation
        {
            get
            {
                return _launchAfterInstallation;
            }
            set
            {
                _launchAfterInstallation = value;
            }
        }

        /// <summary>
        /// Gets or sets the launch application path.
        /// </summary>
        /// <value>The launch application path.</value>
        [XmlElement]
        public string LaunchAfterInstallationPath
        {
            get
            {
                return _launchAfterInstallationFilePath;
            }
            set
            {
                _launchAfterInstallationFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the status info text font.
        /// </summary>
        /// <value>The size of the status info text font.</value>
        [XmlElement]
        public int StatusInfoTextFontSize
        {
            // Like EulaTextFontSize, this stays 0 unless assigned, because the constructor gives
            // no font size.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the size of the eula text font.
        /// </summary>
        /// <value>The size of the eula text font.</value>
        [XmlElement]
        public int EulaTextFontSize
        {
            get;
            set;
        }

        /// <summary>
        /// Adds the background image path.
        /// </summary>
        /// <param name="path">The path.</param>
        public void AddBackgroundImagePath(string path)
        {
            // Null or empty paths are ignored. Duplicates are found by trimmed, case-insensitive
            // comparison, so " Logo.png" matches "logo.PNG", but the path is stored untrimmed.
            bool isDup = false;
            if (!string.IsNullOrEmpty(path))
            {
                foreach (string item in this.AdditionalBannerImagePaths)
                {
                    if (string.Compare(path.Trim(), item.Trim(), true) == 0)
                    {
                        isDup = true;
                        break;
                    }
                }
                if (!isDup)
                {
                    this.AdditionalBannerImagePaths.Add(path);
                }
            }
        }

        /// <summary>
        /// Removes the background image path.
        /// </summary>
        /// <param name="path">The path.</param>
        public void RemoveBackgroundImagePath(string path)
        {
            // Removes every entry that matches after trimming and ignoring case, not just the
            // first.
            this.AdditionalBannerImagePaths.RemoveAll(i => string.Compare(i.Trim(), path.Trim(), true) == 0);
            // The banner is reset when it no longer appears in the list or is the path just
            // removed. It then takes the first remaining path, or empty if none remain.
            if ((!this.AdditionalBannerImagePaths.Exists(imagePath => string.Compare((this.BannerImagePath ?? string.Empty).Trim(), imagePath.Trim(), true) == 0))
                || (string.Compare(path.Trim(), this.BannerImagePath.Trim(), true) == 0))
            {
                this.BannerImagePath
                    = string.Empty;
                if (this.AdditionalBannerImagePaths.Count > 0)
                {
                    this.BannerImagePath = this.AdditionalBannerImagePaths[0];
                }
            }
        }
    }

}
