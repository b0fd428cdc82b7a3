/*
 * A text box that holds a fixed-width uppercase hexadecimal number and keeps its parsed value in
 * step with the text. The Text and Value setters, BitLength, the constructor and losing focus all
 * end in FormatText. FormatText pads or trims the text to 2, 4 or 8 digits and recomputes value,
 * and the Value getter only returns that cached result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace JohtoMap
{
    public class HexTextBox : TextBox
    {
        #region Disposing Garbage
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        public enum BitLengths
        {
            Byte, Short, Integer
        }

        [Category("Divers")]
        [Description("Longueur du nombre en bits.")]
        public BitLengths BitLength
        {
            get
            {
                return bitLength;
            }
            set
            {
                bitLength = value;
                // Changing the width reformats at once, so switching "1234" from Short to Byte
                // leaves "34".
                FormatText();
            }
        }
        public int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // Nothing is stored directly: the digits go in as Text and formatting derives
                // value, so 0x12345 under Short becomes "2345" and Value then reads 0x2345.
                Text = value.ToString("X");
                FormatText();
            }
        }
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                FormatText();
            }
        }

        private IContainer components = null;
        /// <summary>
        /// Short is the default, so the constructor's first FormatText turns the empty text into
        /// "0000".
        /// </summary>
        private BitLengths bitLength = BitLengths.Short;
        private int value = 0;

        public HexTextBox()
        {
            InitializeComponent();

            this.Font = new System.Drawing.Font("Courier New", 10);
            FormatText();
        }

        /// <summary>
        /// Text the user typed is padded, trimmed and parsed when focus leaves the box.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            FormatText();
            base.OnLostFocus(e);
        }

        private void FormatText()
        {
            value = 0;
            int requirement = 2;
            if (bitLength == BitLengths.Short)
                requirement = 4;
            else if (bitLength == BitLengths.Integer)
                requirement = 8;

            // Padding and trimming write base.Text so they do not re-enter FormatText through the
            // overridden setter.
            while (requirement > Text.Length)
                base.Text = "0" + Text;

            string newText = "";
            int fromEnd = 1;
            // Longer text keeps only its rightmost digits: "12345" under Short becomes "2345".
            if (Text.Length > requirement)
            {
                while (newText.Length < requirement)
                {
                    newText = Text[Text.Length - fromEnd] + newText;
                    fromEnd++;
                }
                base.Text = newText;
            }

            for (int i = 0; i < requirement; i++)
            {
                if (i >= Text.Length)
                    break;

                int val = GetValue(Text[i]);
                // An invalid character, lowercase a-f included, removes it and everything after
                // it, and what is left is formatted again.
                if (val == -1)
                {
                    // Under Short, "1G3" is padded to "01G3" and cut to "01" here. The Text setter
                    // then formats it again, giving "0001" with value 1.
                    Text = Text.Remove(i);
                    return;
                }
                // The leftmost digit is the highest nibble, so "0012" yields 0x12.
                value = (value << 4) + val;
            }
        }
        /// <summary>
        /// Only digits and uppercase A to F map to 0 to 15; anything else returns -1, which
        /// FormatText treats as the cut point.
        /// </summary>
        private int GetValue(char c)
        {
            switch (c)
            {
                case '0': return 0;
                case '1': return 1;
                case '2': return 2;
                case '3': return 3;
                case '4': return 4;
                case '5': return 5;
                case '6': return 6;
                case '7': return 7;
                case '8': return 8;
                case '9': return 9;
                case 'A': return 10;
                case 'B': return 11;
                case 'C': return 12;
                case 'D': return 13;
                case 'E': return 14;
                case 'F': return 15;
                default: return -1;
            }
        }
    }
}
