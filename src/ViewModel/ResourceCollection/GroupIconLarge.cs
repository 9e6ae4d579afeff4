/*
 * Maps each of 24 group numbers to a large group image and to four framed variants of it, and
 * turns those paths into WPF BitmapImage objects. Five parallel path lists hold the relative
 * resource paths. Five bitmap lists are built from them when the type is first initialized, and
 * each puts "../" in front of every path. Callers pick a group through the Type enum, whose
 * ordinal is used directly as the list index, so the enum and every list must stay aligned. The
 * base images can be read back preloaded, while each single image is created fresh on request with
 * a caller-chosen prefix in front of its path.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
	/// <summary>
	/// A static class, so all state lives in static fields that the type initializer sets up once,
	/// the first time any member is used. Every caller shares the same lists for the life of the
	/// process.
	/// </summary>
	public static class GroupIconLarge
	{
		/// <summary>
		/// Base group images without a frame. Entry i is the file numbered i+1, so pathList[0] is
		/// gr_01_l.png and matches Type.Group1; reordering or dropping an entry shifts every icon
		/// after it.
		/// </summary>
		private static List<string> pathList = new List<string>
		{
			"Resources/Icon/NodeItem/GR/gr_01_l.png", 
			"Resources/Icon/NodeItem/GR/gr_02_l.png", 
			"Resources/Icon/NodeItem/GR/gr_03_l.png", 
			"Resources/Icon/NodeItem/GR/gr_04_l.png", 
			"Resources/Icon/NodeItem/GR/gr_05_l.png", 
			"Resources/Icon/NodeItem/GR/gr_06_l.png", 
			"Resources/Icon/NodeItem/GR/gr_07_l.png", 
			"Resources/Icon/NodeItem/GR/gr_08_l.png", 
			"Resources/Icon/NodeItem/GR/gr_09_l.png", 
			"Resources/Icon/NodeItem/GR/gr_10_l.png", 
			"Resources/Icon/NodeItem/GR/gr_11_l.png", 
			"Resources/Icon/NodeItem/GR/gr_12_l.png", 
			"Resources/Icon/NodeItem/GR/gr_13_l.png", 
			"Resources/Icon/NodeItem/GR/gr_14_l.png", 
			"Resources/Icon/NodeItem/GR/gr_15_l.png", 
			"Resources/Icon/NodeItem/GR/gr_16_l.png", 
			"Resources/Icon/NodeItem/GR/gr_17_l.png", 
			"Resources/Icon/NodeItem/GR/gr_18_l.png", 
			"Resources/Icon/NodeItem/GR/gr_19_l.png", 
			"Resources/Icon/NodeItem/GR/gr_20_l.png", 
			"Resources/Icon/NodeItem/GR/gr_21_l.png", 
			"Resources/Icon/NodeItem/GR/gr_22_l.png", 
			"Resources/Icon/NodeItem/GR/gr_23_l.png", 
			"Resources/Icon/NodeItem/GR/gr_24_l.png"
		};

		/// <summary>
		/// Framed variants for the normal state, in the same 24-slot order as pathList.
		/// GetBitmapImageNormal indexes this list with the same enum ordinal, so Type.Group24
		/// (ordinal 23) resolves to grfr_24_l_nml.png.
		/// </summary>
		private static List<string> pathListNormal = new List<string>
		{
			"Resources/Icon/NodeItem/GR/grfr_01_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_02_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_03_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_04_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_05_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_06_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_07_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_08_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_09_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_10_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_11_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_12_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_13_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_14_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_15_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_16_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_17_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_18_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_19_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_20_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_21_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_22_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_23_l_nml.png", 
			"Resources/Icon/NodeItem/GR/grfr_24_l_nml.png"
		};

		/// <summary>
		/// Error-state framed variants, one per group in the same order. If this list were shorter
		/// than 24, the later groups would make GetBitmapImageError throw
		/// ArgumentOutOfRangeException rather than fall back to another image.
		/// </summary>
		private static List<string> pathListError = new List<string>
		{
			"Resources/Icon/NodeItem/GR/grfr_01_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_02_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_03_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_04_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_05_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_06_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_07_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_08_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_09_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_10_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_11_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_12_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_13_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_14_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_15_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_16_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_17_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_18_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_19_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_20_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_21_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_22_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_23_l_err.png", 
			"Resources/Icon/NodeItem/GR/grfr_24_l_err.png"
		};

		/// <summary>
		/// Warning-state framed variants, aligned slot by slot with the other path lists and read
		/// by GetBitmapImageWarning and by the warning bitmap list below.
		/// </summary>
		private static List<string> pathListWarning = new List<string>
		{
			"Resources/Icon/NodeItem/GR/grfr_01_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_02_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_03_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_04_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_05_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_06_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_07_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_08_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_09_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_10_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_11_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_12_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_13_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_14_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_15_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_16_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_17_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_18_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_19_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_20_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_21_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_22_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_23_l_war.png", 
			"Resources/Icon/NodeItem/GR/grfr_24_l_war.png"
		};

		/// <summary>
		/// Processing-state framed variants with the same layout; only the file suffix differs,
		/// while the numbering and order match the other states.
		/// </summary>
		private static List<string> pathListProcess = new List<string>
		{
			"Resources/Icon/NodeItem/GR/grfr_01_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_02_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_03_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_04_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_05_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_06_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_07_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_08_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_09_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_10_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_11_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_12_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_13_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_14_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_15_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_16_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_17_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_18_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_19_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_20_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_21_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_22_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_23_l_proc.png", 
			"Resources/Icon/NodeItem/GR/grfr_24_l_proc.png"
		};

		/// <summary>
		/// Preloaded base images. C# runs static field initializers in the order they appear, so
		/// every path list must stay declared above the bitmap lists. If this list moved above
		/// pathList, pathList would still be null here, and the first use of the class would fail
		/// with a TypeInitializationException. Each entry is "../" joined to the path, e.g.
		/// "../Resources/Icon/NodeItem/GR/gr_01_l.png" for index 0.
		/// </summary>
		private static List<BitmapImage> bitmapList = new List<BitmapImage>
		{
			new BitmapImage(new System.Uri("../" + pathList[0], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[1], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[2], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[3], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[4], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[5], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[6], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[7], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[8], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[9], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[10], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[11], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[12], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[13], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[14], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[15], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[16], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[17], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[18], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[19], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[20], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[21], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[22], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathList[23], System.UriKind.Relative))
		};

		/// <summary>
		/// Normal-state images built the same way from pathListNormal with the fixed "../" prefix.
		/// The indices 0 to 23 are written out by hand, so adding a 25th path needs a matching line
		/// here too.
		/// </summary>
		private static List<BitmapImage> bitmapListNormal = new List<BitmapImage>
		{
			new BitmapImage(new System.Uri("../" + pathListNormal[0], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[1], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[2], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[3], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[4], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[5], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[6], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[7], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[8], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[9], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[10], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[11], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[12], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[13], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[14], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[15], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[16], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[17], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[18], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[19], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[20], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[21], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[22], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListNormal[23], System.UriKind.Relative))
		};

		/// <summary>
		/// Error-state images, created once at type initialization with the "../" prefix, one per
		/// entry of pathListError in the same order.
		/// </summary>
		private static List<BitmapImage> bitmapListError = new List<BitmapImage>
		{
			new BitmapImage(new System.Uri("../" + pathListError[0], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[1], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[2], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[3], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[4], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[5], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[6], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[7], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[8], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[9], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[10], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[11], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[12], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[13], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[14], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[15], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[16], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[17], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[18], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[19], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[20], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[21], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[22], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListError[23], System.UriKind.Relative))
		};

		/// <summary>
		/// Warning-state images, one per pathListWarning entry, all sharing the "../" prefix.
		/// </summary>
		private static List<BitmapImage> bitmapListWarning = new List<BitmapImage>
		{
			new BitmapImage(new System.Uri("../" + pathListWarning[0], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[1], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[2], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[3], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[4], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[5], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[6], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[7], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[8], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[9], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[10], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[11], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[12], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[13], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[14], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[15], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[16], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[17], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[18], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[19], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[20], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[21], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[22], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListWarning[23], System.UriKind.Relative))
		};

		/// <summary>
		/// Processing-state images built from pathListProcess. An exception thrown while any entry
		/// in these lists is constructed surfaces during type initialization. It then affects every
		/// member of the class, not just the variant that caused it.
		/// </summary>
		private static List<BitmapImage> bitmapListProcess = new List<BitmapImage>
		{
			new BitmapImage(new System.Uri("../" + pathListProcess[0], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[1], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[2], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[3], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[4], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[5], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[6], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[7], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[8], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[9], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[10], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[11], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[12], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[13], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[14], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[15], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[16], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[17], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[18], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[19], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[20], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[21], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[22], System.UriKind.Relative)), 
			new BitmapImage(new System.Uri("../" + pathListProcess[23], System.UriKind.Relative))
		};

		/// <summary>
		/// Group selector whose numeric value is the list index. The members carry no explicit
		/// values, so Group1 is 0 and Group24 is 23. Inserting or reordering members would silently
		/// pick a different image. A cast value outside 0 to 23, such as (Type)24, makes every
		/// getter throw ArgumentOutOfRangeException.
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// Ordinal 0, the first slot of every path and bitmap list.
			/// </summary>
			Group1,
			Group2,
			Group3,
			Group4,
			Group5,
			Group6,
			Group7,
			Group8,
			Group9,
			Group10,
			Group11,
			Group12,
			Group13,
			Group14,
			Group15,
			Group16,
			Group17,
			Group18,
			Group19,
			Group20,
			Group21,
			Group22,
			Group23,
			/// <summary>
			/// Ordinal 23, the last valid index for the 24-entry lists.
			/// </summary>
			Group24
		}

		/// <summary>
		/// Returns the shared base-path list itself rather than a copy. A caller that adds, removes
		/// or replaces entries therefore changes what GetBitmapImage and later GetPaths callers
		/// see. The paths carry no prefix, so a caller building its own Uri must add one, as the
		/// getters below do.
		/// </summary>
		public static List<string> GetPaths()
		{
			return pathList;
		}

		/// <summary>
		/// Hands out the shared preloaded BitmapImage objects, all created with the "../" prefix.
		/// Every call returns the same list and the same instances, unlike GetBitmapImage, which
		/// creates a new image each time.
		/// </summary>
		public static List<BitmapImage> GetBitmapImages()
		{
			return bitmapList;
		}

		/// <summary>
		/// Builds a new base image for one group by joining str to the path at the enum's ordinal.
		/// With the default prefix, GetBitmapImage(Type.Group3) gives
		/// "../Resources/Icon/NodeItem/GR/gr_03_l.png". Passing "" or null yields the bare path,
		/// because string concatenation treats null as empty.
		/// </summary>
		public static BitmapImage GetBitmapImage(Type icon, string str = "../")
		{
			// The Uri is marked relative, so a str that makes the string absolute, such as one
			// with a scheme, makes the Uri constructor throw UriFormatException. Nothing is
			// cached, so identical calls produce distinct image objects.
			return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
		}

		/// <summary>
		/// Same lookup over pathListNormal; for example, GetBitmapImageNormal(Type.Group10, "")
		/// points at "Resources/Icon/NodeItem/GR/grfr_10_l_nml.png".
		/// </summary>
		public static BitmapImage GetBitmapImageNormal(Type icon, string str = "../")
		{
			return new BitmapImage(new System.Uri(str + pathListNormal[(int)icon], System.UriKind.Relative));
		}

		/// <summary>
		/// Error-state frame for one group, built on demand. It never reads the preloaded
		/// bitmapListError, so its prefix can differ from the "../" used there.
		/// </summary>
		public static BitmapImage GetBitmapImageError(Type icon, string str = "../")
		{
			return new BitmapImage(new System.Uri(str + pathListError[(int)icon], System.UriKind.Relative));
		}

		/// <summary>
		/// Warning-state frame for one group; ordinal 4 (Type.Group5) resolves to grfr_05_l_war.png
		/// after the prefix.
		/// </summary>
		public static BitmapImage GetBitmapImageWarning(Type icon, string str = "../")
		{
			return new BitmapImage(new System.Uri(str + pathListWarning[(int)icon], System.UriKind.Relative));
		}

		/// <summary>
		/// Processing-state frame for one group. Like the other getters it does no range check of
		/// its own, so an undefined enum value fails at the list indexer.
		/// </summary>
		public static BitmapImage GetBitmapImageProcess(Type icon, string str = "../")
		{
			return new BitmapImage(new System.Uri(str + pathListProcess[(int)icon], System.UriKind.Relative));
		}
	}
}
