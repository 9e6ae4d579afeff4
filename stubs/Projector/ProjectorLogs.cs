/*
 * Projector stand-in: the projector's own logs and the replies that report them. Error and warning
 * entries are written when a PWSTATUS bit first appears, intake air readings once a minute while the
 * projector answers; the power-supply voltage log holds the events a test or run puts there. The
 * ESC/VP.net replies (ASINFO?, LOGINFO?, SETLOG?/GETLOG?, TEMP?, SMACLOG?/SMACHIST?, SMTEMPHIST?,
 * SMTEMPERRLOG?/SMTEMPERRHIST?) have the forms ESCVPnetProjectorSupportLog and the ParseCommand*
 * helpers read; the SMF box's Android log is a zip of the same logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace GaldaLix.Stubs.Projector
{
    public class ProjectorLogs
    {
        /// <summary>Error and warning entries, "HOURSH BIT" (lamp hours, PWSTATUS bit in hex), oldest first.</summary>
        public readonly List<string> Errors = new List<string>(), Warnings = new List<string>();
        /// <summary>Intake air readings (°C), oldest first, at most 100.</summary>
        public readonly List<(DateTime Time, double Temp)> AirTemps = new List<(DateTime, double)>();
        /// <summary>Power-supply voltage events: level "W" or "ER", and the voltages (V) sampled around each.</summary>
        public readonly List<(DateTime Time, string Level, int[] Volts)> Voltages = new List<(DateTime, string, int[])>();
        private uint LoggedWarning, LoggedAbnormal;

        /// <summary>Logs what is new since the last call: PWSTATUS bits, and an air reading once a minute.</summary>
        public void Record(ProjectorState state)
        {
            lock (this)
            {
                LogBits(Errors, state.Abnormal & ~LoggedAbnormal, state.LampHours);
                LogBits(Warnings, state.Warning & ~LoggedWarning, state.LampHours);
                LoggedAbnormal = state.Abnormal;
                LoggedWarning = state.Warning;
                if (AirTemps.Count == 0 || DateTime.Now - AirTemps.Last().Time >= TimeSpan.FromMinutes(1))
                {
                    AirTemps.Add((DateTime.Now, state.AirTemp));
                    if (AirTemps.Count > 100) { AirTemps.RemoveAt(0); }
                }
            }
        }

        private static void LogBits(List<string> log, uint bits, int hours)
        {
            for (int i = 0; i < 32; i++)
            {
                if ((bits & (1u << i)) != 0) { log.Add(string.Format("{0}H {1:X8}", hours, 1u << i)); }
            }
        }

        private static string Counter(List<string> log)
        {
            return string.Concat(log.GroupBy(e => e.Split(' ')[1]).Select(g => string.Format("\r{0} {1}", g.Key, g.Count())));
        }

        /// <summary>"yyyy/MM/dd HH:mm 25C 77F".</summary>
        private static string Reading((DateTime Time, double Temp) r)
        {
            return string.Format("{0:yyyy/MM/dd HH:mm} {1}C {2}F", r.Time, Math.Round(r.Temp), Math.Round(r.Temp * 9 / 5 + 32));
        }

        /// <summary>The whole reply (without "\r:") to a log query, or null when this is not one or there is no such log.</summary>
        public string Answer(ProjectorState state, string tag, string argument)
        {
            lock (this)
            {
                var overMax = AirTemps.Where(r => r.Temp > state.MaxOperatingTemp).ToList();
                int index;
                switch (tag + " " + argument)
                {
                    case "ASINFO ":
                        string input;
                        state.Sources.TryGetValue(state.Source, out input);
                        return string.Format("01={0}\r08={1}H\r09={2}H", input ?? state.Source, state.OperationHours, state.LampHours);
                    case "LOGINFO 01 00": return "** Error Log" + string.Concat(Errors.Select(e => "\r" + e));
                    case "LOGINFO 02 00": return "** Error Counter" + Counter(Errors);
                    case "LOGINFO 03 00": return "** Temp Log" + string.Concat(AirTemps.Select(r => "\r" + Reading(r)));
                    case "LOGINFO 06 00": return "** Warning Log" + string.Concat(Warnings.Select(e => "\r" + e));
                    case "LOGINFO 07 00": return "** Warning Counter" + Counter(Warnings);
                    // GETLOG areas: the abnormal log is always area 00; SETLOG names the areas of the others.
                    case "SETLOG ": return "SETLOG=01 01\rSETLOG=02 02";
                    case "GETLOG 00": return string.Join("\r", Errors);
                    case "GETLOG 01": return string.Join("\r", Warnings);
                    case "GETLOG 02": return string.Join("\r", AirTemps.Select(Reading));
                    case "TEMP ": return string.Format("TEMP=Air {0:0.0}C Max {1:0.0}C", state.AirTemp, state.MaxOperatingTemp);
                    case "SMACLOG ":
                        return "SMACLOG=" + Voltages.Count + string.Concat(Voltages.Select((v, i) =>
                            string.Format("\r{0:yyyy/MM/dd HH:mm:ss} {1} {2}", v.Time, i + 1, v.Level)));
                    case "SMTEMPHIST ":
                        return "SMTEMPHIST=" + AirTemps.Count + string.Concat(AirTemps.Select(r =>
                            "\r" + Reading(r) + (r.Temp > state.MaxOperatingTemp ? " Warning" : " Normal")));
                    case "SMTEMPERRLOG ": return "SMTEMPERRLOG=" + overMax.Count + string.Concat(overMax.Select(r => "\r" + Reading(r)));
                }
                // SMACHIST? N / SMTEMPERRHIST? N: entry N (from 1) of the list above.
                if (!int.TryParse(argument, out index) || index < 1) { return null; }
                if (tag == "SMACHIST" && index <= Voltages.Count)
                {
                    return "SMACHIST=" + string.Concat(Voltages[index - 1].Volts.Select(v => v.ToString("X2")));
                }
                if (tag == "SMTEMPERRHIST" && index <= overMax.Count)
                {
                    return "SMTEMPERRHIST=" + Reading(overMax[index - 1]) + " Warning";
                }
                return null;
            }
        }

        /// <summary>The Android log the SMF box makes: a zip with one text file of the logs above.</summary>
        public byte[] AndroidLog(ProjectorState state)
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("{0} {1} {2} firmware {3}\n", state.Name, state.Model, state.Serial, state.Revision);
            lock (this)
            {
                foreach (string e in Errors) { text.AppendLine("E " + e); }
                foreach (string w in Warnings) { text.AppendLine("W " + w); }
                foreach (var r in AirTemps) { text.AppendLine("T " + Reading(r)); }
            }
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("logcat.txt").Open()))
            {
                writer.Write(text.ToString());
            }
            return ms.ToArray();
        }
    }
}
