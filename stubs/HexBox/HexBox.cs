// Stand-in for the Be.Windows.Forms hex editor control (not served as a package): a text box that
// shows the bytes of its provider as hex pairs and writes edited pairs back. Built into the workspace.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Be.Windows.Forms
{
    public enum HexCasing
    {
        Upper,
        Lower
    }

    public class DynamicByteProvider
    {
        public DynamicByteProvider(byte[] data)
        {
            Bytes = new List<byte>(data);
        }

        public List<byte> Bytes { get; private set; }
    }

    public class HexBox : TextBox
    {
        DynamicByteProvider byteProvider;
        bool showing;

        public HexBox()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Vertical;
        }

        /// <summary>
        /// These properties only store their value, unlike the library's HexBox, which draws line
        /// numbers, a string column and its scroll bar by them. HexCasing only takes effect when
        /// ByteProvider is next set.
        /// </summary>
        public HexCasing HexCasing { get; set; }
        public Color LineInfoForeColor { get; set; }
        public bool LineInfoVisible { get; set; }
        public bool StringViewVisible { get; set; }
        public bool UseFixedBytesPerLine { get; set; }
        public bool VScrollBarVisible { get; set; }
        public Color ShadowSelectionColor { get; set; }

        public DynamicByteProvider ByteProvider
        {
            get { return byteProvider; }
            set
            {
                byteProvider = value;
                StringBuilder text = new StringBuilder();
                foreach (byte b in value.Bytes)
                {
                    text.Append(b.ToString(HexCasing == HexCasing.Lower ? "x2" : "X2")).Append(' ');
                }
                showing = true;
                Text = text.ToString().TrimEnd();
                showing = false;
            }
        }

        /// <summary>
        /// Every complete hex pair typed becomes a byte of the provider.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (showing || byteProvider == null)
            {
                return;
            }
            string digits = Text.Replace(" ", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            byteProvider.Bytes.Clear();
            for (int i = 0; i + 1 < digits.Length; i += 2)
            {
                byte value;
                if (byte.TryParse(digits.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    byteProvider.Bytes.Add(value);
                }
            }
        }
    }
}
