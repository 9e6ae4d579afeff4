/*
 * Turns numeric level ticks on an OxyPlot axis into text, and groups status entries under a time
 * span. LevelLinearAxis reads its labels from the given view model each time a tick is formatted.
 * TimeBlock pairs start and end times with three int-keyed sorted lists of statuses.
 */
using static GaldaLix.ViewModel.ErrorInfoSourceESCVPnet;
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Windows;
using OxyPlot.Axes;

namespace GaldaLix.ViewModel
{
    public class LevelLinearAxis : LinearAxis
    {
        private TemperatureGraphViewModel model;
        public LevelLinearAxis(TemperatureGraphViewModel model)
        {
            this.model = model;
        }

        protected override string FormatValueOverride(double x)
        {
            bool flg = true;
            string valueStr = null;
            // The value is truncated, so a tick at 2.7 gets "2 : " plus the normal label; values
            // outside 1 to 5 return null.
            switch((int)x)
            {
                case 1:
                case 2:
                    valueStr += GetNumStr((int)x, flg);
                    valueStr += model.NormalLevelLabel;
                    break;
                case 3:
                case 4:
                    valueStr += GetNumStr((int)x, flg);
                    valueStr += model.WarningLevelLabel;
                    break;
                case 5:
                    valueStr += GetNumStr((int)x, flg);
                    valueStr += model.ErrorLevelLabel;
                    break;
                default:
                    break;
            }
            return valueStr;
        }

        /// <summary>
        /// For example, 3 gives "3 : "; a false flag gives null, which appends as nothing.
        /// </summary>
        private string GetNumStr(int num,bool flg=true)
        {
            if (flg == false)
                return null;
            string valueStr;
            valueStr = num.ToString() + " : ";
            return valueStr;
        }

    }


    internal class TimeBlock
    {
        public DateTime Start;
        public DateTime End;
        public SortedList<int, StatusAbnormal> errorStatus;
        public SortedList<int, StatusWarning> warningStatus;
        public SortedList<int, StatusNotify> notifyStatus;
        /// <summary>
        /// The lists start empty, so callers can add statuses without null checks.
        /// </summary>
        public TimeBlock(DateTime Start, DateTime End)
        {
            this.Start = Start;
            this.End = End;
            this.errorStatus = new SortedList<int, StatusAbnormal>();
            this.warningStatus = new SortedList<int, StatusWarning>();
            this.notifyStatus = new SortedList<int, StatusNotify>();
        }
    }
}
