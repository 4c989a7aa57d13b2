using System.Collections.Generic;
using UnityEngine;

public static class ManagerPalette
{
    /// <summary>
    /// Both are fully transparent. They differ only in the RGB seen while fading towards them.
    /// </summary>
    public static Color Transparent = new Color(1, 1, 1, 0);
    public static Color TransparentBlack = new Color(0, 0, 0, 0);

    /*PANTONE COLORS
     */

    // Hex values of the PANTONE codes
    public static int[] ColorsHex = { 289336, 38457, 4243884, 16046656, 10210283, 4226761, 13216, 269890, 14942251, 15567616, 15844352 };

    // Dictionary linking the PANTONE codes to the their hex values
    public static Dictionary<string, int> ColorsPantone = new Dictionary<string, int>()
    {
      {"PANTONE 349C", 289336},
      {"PANTONE 355C", 38457},
      {"PANTONE 7465C", 4243884},
      {"PANTONE 7404C", 16046656},
      {"PANTONE 291C", 10210283},
      {"PANTONE 660C", 4226761},
      {"PANTONE 286C", 13216},
      {"PANTONE 282C", 269890},
      {"PANTONE 185C", 14942251},
      {"PANTONE 144C", 15567616},
      {"PANTONE 7406C", 15844352},
    };

    /**
        CMYK2Color
        Transform from CMYK colour space to RGB colour space
        4 values are needed to define a colour
        
            >> c -> percent cyan of the colour
            >> m -> percent magenta of the colour
            >> y -> percent yellow of the colour
            >> k -> percent black of the colour
            
        RETURNS a Color object.
    */
    public static Color CMYK2Color(int c, int m, int y, int k)
    {
        // Inputs are percentages from 0 to 100. Example: c=0, m=50, y=100, k=20 gives k1=0.8 and
        // RGB (0.8, 0.4, 0).
        float k1 = 1f - (float)(k) / 100;
        float r = (1f - (float)(c) / 100) * k1;
        float g = (1f - (float)(m) / 100) * k1;
        float b = (1f - (float)(y) / 100) * k1;
        return new Color(r, g, b);
    }

    /**
        Hex2Color
        Transform from Hex to RGB colour space
        An int must be the input
        
            >> hex   -> int value of a Hex colour
            >> alpha -> a float value to determine the alpha channel
            
        RETURNS a Color object.
    */
    public static Color Hex2Color(int hex, float alpha)
    {
        // Example: 0xFF8000 gives r=1, g≈0.502, b=0. Bits above the low 24 are ignored.
        float r = (hex >> 16) & 0xFF;
        float g = (hex >> 8) & 0xFF;
        float b = (hex) & 0xFF;
        r /= 255;
        g /= 255;
        b /= 255;
        return new Color(r, g, b, alpha);
    }

    /**
        Color2Hex
        Transform from RGB to Hexadecimal colour space
        Getting a Color32 object
        This conversion does not allow any alpha channel modifications (RGB only)

            >> color -> a color object to be converted

        RETURNS a string with an Hexadecimal code
    */
    public static string Color2Hex(Color32 color)
    {
        // Convert the colour to Hexadecimal RGB
        string hex = System.String.Format("{0:X2}{1:X2}{2:X2}", color.r, color.g, color.b);
        return "#" + hex;
    }

    /// <summary>
    /// Reads exactly characters 0–5 as RR GG BB, so the string must not start with '#'. Alpha is
    /// always 255. Non-hex digits throw FormatException, and fewer than six characters throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static Color Hex2Color(string hex)
    {
        // Convert a Hexadecimal colour (RGB) to a Color
        System.Byte r = System.Byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        System.Byte g = System.Byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        System.Byte b = System.Byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }
}
