/*
 * Holds one display style for a token type: foreground and background colors, bold, italic and
 * underline flags, and separate default and none flags for each side, with a method that copies a
 * style from another instance.
 */
using System.Drawing;

namespace CPDev
{
  public class CustomDispColor
  {
    public string TokenType;
    public Color Foreground;
    public Color Background;
    public bool IsBold;
    public bool IsItalic;
    public bool IsUnderline;
    public bool IsDefaultF;
    public bool IsDefaultB;
    public bool IsNoneF; // no express color
    public bool IsNoneB;
    public bool IsNewProperty;

    //  Only copy color properties, no change on IsNewProperty and TokenType
    public void AssignStyle(CustomDispColor ReadFrom)
    {
      // ReadFrom must not be null, since reading its first field throws a NullReferenceException.
      this.Foreground = ReadFrom.Foreground;
      this.Background = ReadFrom.Background;
      this.IsBold = ReadFrom.IsBold;
      this.IsItalic = ReadFrom.IsItalic;
      this.IsUnderline = ReadFrom.IsUnderline;
      this.IsDefaultF = ReadFrom.IsDefaultF;
      this.IsDefaultB = ReadFrom.IsDefaultB;
      this.IsNoneF = ReadFrom.IsNoneF;
      this.IsNoneB = ReadFrom.IsNoneB;
    }
  }

}
