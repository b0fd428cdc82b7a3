using Xunit;

namespace JohtoMap.Tests
{
    public class HexTextBoxTests
    {
        [Theory]
        [InlineData(HexTextBox.BitLengths.Short, "5", "0005", 0x5)]
        [InlineData(HexTextBox.BitLengths.Short, "ABCD", "ABCD", 0xABCD)]
        [InlineData(HexTextBox.BitLengths.Short, "12345", "2345", 0x2345)]
        [InlineData(HexTextBox.BitLengths.Byte, "1G", "01", 0x1)]
        public void ValueIsTheNumberTheTextShows(HexTextBox.BitLengths length, string text, string shown, int value)
        {
            HexTextBox box = new HexTextBox();
            box.BitLength = length;
            box.Text = text;

            Assert.Equal(shown, box.Text);
            Assert.Equal(value, box.Value);
        }

        [Fact]
        public void SettingValueShowsItAndReadsItBack()
        {
            HexTextBox box = new HexTextBox();
            box.BitLength = HexTextBox.BitLengths.Byte;
            box.Value = 0x12;

            Assert.Equal("12", box.Text);
            Assert.Equal(0x12, box.Value);
        }
    }
}
