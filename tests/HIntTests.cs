using SuperSushiMerge;
using Xunit;

public class HIntTests
{
    [Fact]
    public void TextRoundTripAndShortForm()
    {
        HInt value = new HInt(0);
        value.FromString("1234");

        Assert.Equal("1234", value.ToString());
        Assert.Equal("1.23 k", value.Repr());
    }
}
