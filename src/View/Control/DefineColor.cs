/*
 * Holds a fixed set of SolidColorBrush instances in public static fields, each created once when
 * the class is first used, so views can share one brush per color instead of building new ones.
 */
using System.Windows;
using System.Windows.Media;

namespace GaldaLix.View.Control
{
    /// <summary>
    /// 自前で定義した色
    /// </summary>
    public static class DefineColor
    {
        //=============================
        // Projector Color.
        //=============================
        public static SolidColorBrush LightGray = new SolidColorBrush(Colors.LightGray);

        public static SolidColorBrush DarkGray = new SolidColorBrush(Colors.DarkGray);

        public static SolidColorBrush LightCoral = new SolidColorBrush(Colors.LightCoral);

        public static SolidColorBrush PaleGoldenrod = new SolidColorBrush(Colors.PaleGoldenrod);
        
        public static SolidColorBrush PaleGreen = new SolidColorBrush(Colors.PaleGreen);

        public static SolidColorBrush Black = new SolidColorBrush(Colors.Black);

        public static SolidColorBrush Red = new SolidColorBrush(Colors.Red);

        public static SolidColorBrush Yellow = new SolidColorBrush(Colors.Yellow);

        public static SolidColorBrush LightBlue = new SolidColorBrush(Colors.LightBlue);

        /// <summary>
        /// Unlike the other fields, this brush is built from explicit red, green and blue bytes
        /// instead of a predefined Colors member, and FromRgb makes it fully opaque.
        /// </summary>
        public static SolidColorBrush MivolixBlue = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)0x10,(byte)0x21,(byte)0x8B));
    }
}
