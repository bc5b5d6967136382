/*
 * Checks that the number helpers format and parse with the current language's separators, split
 * integers into places and digits, convert Roman numerals both ways, and give a non-negative
 * modulo.
 */
using UnityEngine;
using Utils;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void Numbers_are_written_and_read_with_the_languages_separators()
    {
        // The current language is shared static state, so each check sets it first.
        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
        Assert.Equal("12\u00A0345,5", UtilFunctions.NumberToString(12345.5f));
        Assert.Equal("-1\u00A0000", UtilFunctions.NumberToString(-1000));
        Assert.Equal(12345.5f, UtilFunctions.StringToFloat("12\u00A0345,5"));
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        Assert.Equal("1,234.25", UtilFunctions.NumberToString(1234.25));
        Assert.Equal(0f, UtilFunctions.StringToFloat(""));
    }

    [Fact]
    public void Numbers_decompose_into_places_and_roman_numerals()
    {
        var d = UtilFunctions.DecomposeNumber(43210);
        // Thousands keeps everything above the hundreds, so 43210 gives 43.
        Assert.Equal((0, 1, 2, 43), (d._units, d._tens, d._hundreds, d._thousands));
        Assert.Equal(new[] { 1, 0, 5 }, UtilFunctions.GetIntAsList(105));
        Assert.Equal("MCMXCIV", UtilFunctions.ConvertToRoman(1994));
        Assert.Equal(1994, UtilFunctions.RomanToDecimal("MCMXCIV"));
        // Unlike C#'s % operator, which gives -1 here, the result stays in 0 to 3.
        Assert.Equal(3, UtilFunctions.Mod(-1, 4));
    }
}
