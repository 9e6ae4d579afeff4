/*
 * Defines the input-source, power and mute codes as explicitly numbered enums and turns a source
 * code into display text. SourceString looks up a localized name from the resources for each known
 * source. For a slot source it shows the caller's own text instead. For null, unknown or undefined
 * codes it falls back to a dash placeholder, so callers always get text to show.
 */
using System;
using GaldaLix.Properties;

namespace GaldaLix.ViewModel
{
    public class InputSourceESCVPnet
    {
        #region Foundation
        /// <summary>
        /// Each member has an explicit number, so casting an integer code gives the matching
        /// member. Unknown sits at 999, apart from the 0 to 24 run, and any other integer maps to
        /// no named member.
        /// </summary>
        public enum Source
        {
            Null = 0,
            HDMI1 = 1,
            HDMI2 = 2,
            HDMI3 = 3,
            PC1 = 4,
            PC2 = 5,
            LAN = 6,
            HDBaseT = 7,
            BNC = 8,
            Slot = 9,
            USB1 = 10,
            USB2 = 11,
            Whiteboard = 12,
            SDPlayer = 13,
            SDI = 14,
            VideoRCA = 15,
            VideoBNC = 16,
            USBDisplay = 17,
            SVideo = 18,
            Mirroring1 = 19,
            Mirroring2 = 20,
            Spotlight = 21,
            DisplayPort = 22,
            DVideo = 23,
            EasyMP = 24,
            Unknown = 999
        };
        /// <summary>
        /// PowerOn is 0 and PowerOff is 1, so casting a zero code gives PowerOn; MuteOff in the
        /// next enum is also 0.
        /// </summary>
        public enum PjPower
        {
            PowerOn = 0,
            PowerOff = 1
        }
        public enum PjMute
        {
            MuteOff = 0,
            MuteOn = 1
        }
        #endregion
        /// <summary>
        /// The source argument is read only for Slot and ignored by every other case, so callers
        /// may pass null or empty for those.
        /// </summary>
        public static string SourceString(Source src, string source)
        {
            string buf = string.Empty;
            switch (src)
            {
                case Source.HDMI1:
                    buf = Resources.LOC_INPUTSOURCE_HDMI1;
                    break;
                case Source.HDMI2:
                    buf = Resources.LOC_INPUTSOURCE_HDMI2;
                    break;
                case Source.HDMI3:
                    buf = Resources.LOC_INPUTSOURCE_HDMI3;
                    break;
                case Source.PC1:
                    buf = Resources.LOC_INPUTSOURCE_COMPUTER1;
                    break;
                case Source.PC2:
                    buf = Resources.LOC_INPUTSOURCE_COMPUTER2;
                    break;
                case Source.HDBaseT:
                    buf = Resources.LOC_INPUTSOURCE_HDBASET;
                    break;
                case Source.SDI:
                    buf = Resources.LOC_INPUTSOURCE_SDI;
                    break;
                case Source.BNC:
                    buf = Resources.LOC_INPUTSOURCE_BNC;
                    break;
                case Source.USB1:
                    buf = Resources.LOC_INPUTSOURCE_USB1;
                    break;
                case Source.USB2:
                    buf = Resources.LOC_INPUTSOURCE_USB2;
                    break;
                case Source.USBDisplay:
                    buf = Resources.LOC_INPUTSOURCE_USBDISPLAY;
                    break;
                case Source.LAN:
                    buf = Resources.LOC_INPUTSOURCE_LAN;
                    break;
                case Source.Mirroring1:
                    buf = Resources.LOC_INPUTSOURCE_SCREENMIRRORING1;
                    break;
                case Source.Mirroring2:
                    buf = Resources.LOC_INPUTSOURCE_SCREENMIRRORING2;
                    break;
                case Source.Whiteboard:
                    buf = Resources.LOC_INPUTSOURCE_WHITEBOARD;
                    break;
                case Source.DisplayPort:
                    buf = Resources.LOC_INPUTSOURCE_DISPLAYPORT;
                    break;
                case Source.VideoBNC:
                    buf = Resources.LOC_INPUTSOURCE_VIDEO_BNC;
                    break;
                case Source.VideoRCA:
                    buf = Resources.LOC_INPUTSOURCE_VIDEO_RCA;
                    break;
                case Source.SVideo:
                    buf = Resources.LOC_INPUTSOURCE_SVIDEO;
                    break;
                case Source.DVideo:
                    buf = Resources.LOC_INPUTSOURCE_DVIDEO;
                    break;
                case Source.EasyMP:
                    buf = Resources.LOC_INPUTSOURCE_EASYMP;
                    break;
                case Source.Spotlight:
                    buf = Resources.LOC_INPUTSOURCE_SPOTLIGHT;
                    break;
                case Source.SDPlayer:
                    buf = Resources.LOC_INPUTSOURCE_SDPLAYER;
                    break;
                case Source.Slot:
                    // A slot has no fixed resource name, so the caller's text is shown. When that
                    // text is null or empty, the method calls itself with Null and an empty
                    // string, which reaches the placeholder branch and cannot recurse again.
                    if (string.IsNullOrEmpty(source))
                    {
                        buf = SourceString(InputSourceESCVPnet.Source.Null,"");
                    }
                    else
                    {
                        buf = source;
                    }
                    break;
                case Source.Null:
                // Null, Unknown and any integer cast to Source without a named member end up here.
                // For example, (Source)999 and (Source)50 both give the dash placeholder.
                default:
                    buf = @"-----";
                    break;
            }
            return System.Convert.ToString(buf);
        }
    }
}
