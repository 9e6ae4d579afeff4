/*
 * Keeps a projector's temperature history and error, warning and notice periods for the last 30
 * days, and shows a chosen slice of that window in an OxyPlot chart. Data is fetched on a worker
 * task by UpdateInformation, trimmed to the window, grouped into status blocks by MakeTimeBlock,
 * and then turned into axes and series by DataChange. The view must call InitPlotModel before the
 * first fetch completes, because series building reads the level axis made there. The duration
 * mode set by Shrinking and Expanding drives the visible range, the line style and a 15-second
 * refresh timer that runs only for the half-hour view. SaveData waits for a fresh fetch and writes
 * the same data to CSV.
 */
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data;
using GaldaLix.Model.Data.info;
using GaldaLix.Properties;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace GaldaLix.ViewModel
{
    /// <summary>
    /// Shared state such as history, timeBlocks and the axes is written by the background fetch and
    /// read by chart building; the updating flag, locked on this instance, keeps two fetches from
    /// overlapping.
    /// </summary>
    public class TemperatureGraphViewModel : ViewModelBase
    {
        #region 公開プロパティ
        public enum TemperatureUnit
        {
            Celcius,    //摂氏
            Fahrenheit, //華氏
        }
        #endregion 公開プロパティ

        #region 列挙型定義
        /// <summary>
        /// Members are ordered from shortest to longest span, because Shrinking and Expanding move
        /// through them with ++ and --, and Minmam and Maximam alias the two ends.
        /// </summary>
        public enum DurationMode
        {
            HalfHour = 0,
            TwoHours,
            SixHours,
            TwelveHours,
            OneDay,
            OneWeek,
            TwoWeeks,
            OneMounth,
            Minmam = HalfHour,
            Maximam = OneMounth
        }
        public enum AxisType
        {
            Level,
            Temperature,
            DataTime,
        }
        public enum TemperatureType
        {
            InsideLevel,
            Intake
        }
        #endregion 列挙型定義

        #region 定数
        const string axisKeyTemp = "Temp";
        const string axisKeyLevel = "Level";
        const string axisKeyDate = "Date";
        const int interval = 3;
        const int strokeThicknessSmall = 2;
        const int strokeThickness = 4;
        const int markerSize = 6;
        const LineStyle lineStyle = LineStyle.Solid;
        #endregion 定数

        #region メンバ変数
        //NodeItemData
        NodeItemData item = null;
        private DateTime startDate;
        private DateTime endDate;

        //ページコンテンツフィールド
        private readonly OxyColor markerColor1 = OxyColor.FromRgb(56, 125, 218);
        private readonly OxyColor markerColor2 = OxyColor.FromRgb(18, 179, 165);

        private readonly OxyColor baseGraphColor = OxyColors.Gray;
        private readonly OxyColor TEMPLEVEL_LINE = OxyColor.FromRgb(89, 159, 255);
        private readonly OxyColor TEMP_LINE = OxyColor.FromRgb(64, 206, 194);
        private readonly OxyColor SPECTEMP_LINE = OxyColor.FromRgb(255, 100, 0);
        private readonly OxyColor ERROR_SIDELINE = OxyColor.FromRgb(255, 190, 190);
        private readonly OxyColor WARNING_SIDELINE = OxyColor.FromRgb(255, 240, 178);
        private readonly OxyColor NOTIFY_SIDELINE = OxyColor.FromRgb(160, 245, 226);

        private readonly OxyColor ERROR_BACKGROUND = OxyColor.FromArgb(153, 255, 190, 190);
        private readonly OxyColor WARNING_BACKGROUND = OxyColor.FromArgb(153, 255, 240, 178);
        private readonly OxyColor NOTIFY_BACKGROUND = OxyColor.FromArgb(153, 160, 245, 226);
        private readonly OxyColor NORMAL_BACKGROUND = OxyColor.FromArgb(0, 255, 255, 255);

        private TemperatureUnit _temperatureUnit = TemperatureUnit.Celcius;

        private string title;
        private string dateText;

        private ProjectorHistory history = new ProjectorHistory();
        /// <summary>
        /// Index of the last error entry already fetched; UpdateInformation always resets it to -1
        /// before fetching, so the whole error list is reloaded each time.
        /// </summary>
        private long lastErrorIndex = -1;
        /// <summary>
        /// Item index of the last temperature sample kept, passed to the fetch so only newer
        /// samples are requested; it stays -1 until a refresh finds at least two samples in the
        /// list.
        /// </summary>
        private long lastTempIndex = -1;

        /// <summary>
        /// Kept so later refreshes can read the current visible range and move it, instead of
        /// always rebuilding it from scratch.
        /// </summary>
        private DateTimeAxis dateTimeAxis = null;
        /// <summary>
        /// Kept because the status background areas take their vertical extent from this axis's
        /// Minimum and Maximum.
        /// </summary>
        private LevelLinearAxis levelLineAxis = null;

        List<string> lineTitle = new List<string>();

        PlotModel plotModel = new PlotModel();
        /// <summary>
        /// Time slices with the statuses active in each, rebuilt by MakeTimeBlock on every fetch
        /// and read both by the background series and by the CSV export.
        /// </summary>
        private List<TimeBlock> timeBlocks = new List<TimeBlock>();
        /// <summary>
        /// Exists only while the half-hour view is shown; UpdateTimerEnd sets it back to null.
        /// </summary>
        private System.Timers.Timer UpdateTimer = null;

        /// <summary>
        /// One token source serves the first load, timer refreshes and saves, so cancelling it in
        /// UnInit stops whichever fetch is running.
        /// </summary>
        private CancellationTokenSource CancelTokenLoadProjectorHistory = new CancellationTokenSource();
        /// <summary>
        /// Always the most recently started fetch; UnInit and SaveData wait on it.
        /// </summary>
        private Task TaskLoadProjectorHistory = null;

        private DurationMode _durationMode = DurationMode.OneDay;
        private bool _IsEnableExpanding = true;
        private bool _IsEnableShrinking = true;
        /// <summary>
        /// True while a fetch runs; read and written only under a lock on this instance.
        /// </summary>
        private bool updating = false;
        /// <summary>
        /// Guards history, timeBlocks and the chart rebuild between the fetch and the UI thread.
        /// </summary>
        private readonly object historyLock = new object();
        #endregion メンバ変数

        #region コンストラクタ
        /// <summary>
        /// The window starts as the last 30 days ending now, and the first fetch starts at once on
        /// the thread pool, so the chart may still be empty when the view first shows it.
        /// </summary>
        public TemperatureGraphViewModel(NodeItemData item)
        {
            this.item = item;
            endDate = DateTime.Now;
            startDate = DateTime.Now.AddDays(-30);

            TaskLoadProjectorHistory = Task.Run(() =>
            {
                UpdateInformation(item,CancelTokenLoadProjectorHistory.Token);
            });
        }

        #endregion コンストラクタ

        #region publicメソッド
        /// <summary>
        /// 環境棒グラフのUnInit
        /// </summary>
        public void UnInit()
        {
            // The timer is stopped first so that no new fetch can start while the current one is
            // being cancelled and awaited.
            UpdateTimerEnd();

            if (TaskLoadProjectorHistory != null)
            {
                CancelTokenLoadProjectorHistory.Cancel();
                // Blocks until the running fetch sees the cancellation, so no background work
                // touches the plot after teardown.
                TaskLoadProjectorHistory.Wait();
                TaskLoadProjectorHistory.Dispose();
                TaskLoadProjectorHistory = null;
            }
        }
        /// <summary>
        /// PlotView.Model用の初期化メソッド
        /// </summary>
        /// <returns></returns>
        public PlotModel InitPlotModel()
        {
            // OxyPlot 2.x keeps the legend settings in a Legend object instead of the model.
            plotModel.Legends.Add(new OxyPlot.Legends.Legend { LegendTitle = string.Empty, LegendSymbolLength = 20 });
            plotModel.PlotAreaBorderColor = OxyColors.Transparent;
            plotModel.Background = NORMAL_BACKGROUND;

            // Builds axes before series, because the status areas need the level axis to exist.
            InitGraph();
            return plotModel;
        }

        /// <summary>
        /// PlotView.Controller用の初期化メソッド
        /// </summary>
        /// <returns></returns>
        public PlotController InitPlotController()
        {
            // Removes the default Ctrl+Alt+C and Ctrl+Alt+R key bindings; each unbind is wrapped
            // on its own so one failure does not stop the other.
            PlotController controller = new PlotController();
            try
            {
                OxyKeyGesture keyGesture_Zoom = new OxyKeyGesture(OxyKey.C, OxyModifierKeys.Control | OxyModifierKeys.Alt);
                controller.Unbind(keyGesture_Zoom);
            }
            catch { }

            try
            {
                OxyKeyGesture keyGesture_Patn = new OxyKeyGesture(OxyKey.R, OxyModifierKeys.Control | OxyModifierKeys.Alt);
                controller.Unbind(keyGesture_Patn);
            }
            catch { }

            return controller;

        }

        /// <summary>
        /// グラフの初期化
        /// </summary>
        private void InitGraph()
        {
            DataChange();
        }


        /// <summary>
        /// 更新情報による再描画
        /// </summary>
        /// <param name="axis">軸再生成フラグ</param>
        /// <param name="series">シリーズ再生成フラグ</param>
        public void DataChange(bool axis = true, bool series = true)
        {
            lock (historyLock)
            lock (plotModel.SyncRoot)
            {
                //軸生成
                if (axis)
                {
                    // Axes are rebuilt when the duration changes, because the visible range and the
                    // absolute limits depend on it.
                    InitAxes();
                }

                //シリーズ生成
                if (series)
                {
                    // Series are rebuilt when data, unit or line style change; when the flag is false
                    // the existing series are kept and only redrawn.
                    SetSeries();
                }
            }

            //再描画
            plotModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Graph　軸の再生成
        /// </summary>
        private void InitAxes()
        {
            // All axes are replaced, so fields such as dateTimeAxis and levelLineAxis end up
            // pointing at the new instances made by CreateAxises.
            plotModel.Axes.Clear();
            List<Axis> axises = CreateAxises();
            foreach (Axis axis in axises)
                plotModel.Axes.Add(axis);
        }

        /// <summary>
        /// Graph　シリーズの再生成
        /// </summary>
        private void SetSeries()
        {
            plotModel.Series.Clear();
            List<Series> seriesList = CreateSeries();
            foreach (Series series in seriesList)
                plotModel.Series.Add(series);
        }
        
        #endregion publicメソッド

        #region プロパティ
        /// <summary>
        /// 期間の拡大ボタン制御フラグ
        /// </summary>
        public bool IsEnableExpanding
        {
            get { return _IsEnableExpanding; }
            set { SetProperty(ref _IsEnableExpanding, value); }
        }

        /// <summary>
        /// 期間の縮小ボタン制御フラグ
        /// </summary>
        public bool IsEnableShrinking
        {
            get { return _IsEnableShrinking; }
            set { SetProperty(ref _IsEnableShrinking, value); }
        }

        /// <summary>
        /// Setting this from the view changes only the stored unit; the chart keeps its old values
        /// until TemperatureModeChange rebuilds the series.
        /// </summary>
        public int TemperatureUnitInt { get => (int)_temperatureUnit; set => _temperatureUnit = (TemperatureUnit)value; }
        public string DateText
        {
            get { return dateText; }
            set { SetProperty(ref dateText, value); }
        }
        #endregion プロパティ

        //隠蔽プロパティ
        #region 隠蔽プロパティ
        /// <summary>
        /// 環境棒グラフの最小範囲
        /// </summary>
        private DateTime showMinDate
        {
            // Computed from the current clock on every read, so two reads a moment apart give
            // slightly different values.
            get
            {
                switch (_durationMode)
                {
                    case DurationMode.HalfHour:
                        return DateTime.Now.AddMinutes(-30);
                    case DurationMode.TwoHours:
                        return DateTime.Now.AddHours(-2);
                    case DurationMode.SixHours:
                        return DateTime.Now.AddHours(-6);
                    case DurationMode.TwelveHours:
                        return DateTime.Now.AddHours(-12);
                    case DurationMode.OneDay:
                        return DateTime.Now.AddDays(-1);
                    case DurationMode.OneWeek:
                        return DateTime.Now.AddDays(-7);
                    case DurationMode.TwoWeeks:
                        return DateTime.Now.AddDays(-14);
                    case DurationMode.OneMounth:
                        return DateTime.Now.AddDays(-30);
                    default:
                        return DateTime.Now.AddDays(-1);
                }
            }
        }
        public string Title
        {
            get { return title; }
            set
            { SetProperty(ref title, value); }
        }
        public List<string> LineTitle
        {
            get { return lineTitle; }
            set
            {
                SetProperty(ref lineTitle, value);
            }
        }
        #endregion 隠蔽プロパティ

        #region プライベートメソッド

        /// <summary>
        /// 軸生成
        /// </summary>
        /// <returns>軸リスト</returns>
        private List<Axis> CreateAxises()
        {
            List<Axis> axises = new List<Axis>();
            // The temperature axis is added first and placed on the left, and the level axis on
            // the right; series pick their axis by key, not by position.
            axises.Add(CreateAxis(AxisType.Temperature));
            axises.Add(CreateAxis(AxisType.Level));
            axises.Add(CreateAxis(AxisType.DataTime));
            return axises;
        }

        private Axis CreateAxis(AxisType type)
        {
            Axis axis = null;
            switch (type)
            {
                case AxisType.Level:
                    axis = CreateLevelAxis();
                    break;
                case AxisType.Temperature:
                    axis = CreateTemplatueAxis();
                    break;
                case AxisType.DataTime:
                    axis = CreateDateTimeAxis();
                    break;
            }
            return axis;
        }

        private LinearAxis CreateLevelAxis()
        {
            // The range 0.9 to 5.1 with a step of 1 shows the levels 1 to 5 as grid lines with a
            // small margin, and the status areas fill exactly this span.
            levelLineAxis = new LevelLinearAxis(this)
            {
                Title = LevelAxis,
                Position = AxisPosition.Right,
                AxisTitleDistance = 12,
                Maximum = 5.1,
                Minimum = 0.9,
                MinorTickSize = 0,
                AxislineStyle = LineStyle.Solid,
                MajorGridlineStyle = LineStyle.Solid,
                MajorStep = 1,
                MajorGridlineColor = baseGraphColor,
                TicklineColor = baseGraphColor,
                TextColor = baseGraphColor,
                IsZoomEnabled = false,
                IsPanEnabled = false,
                Key = axisKeyLevel,
            };
            return levelLineAxis;
        }

        private LinearAxis CreateTemplatueAxis()
        {
            // No fixed limits are set; the 10% padding at each end lets the axis fit the intake
            // and guaranteed temperatures with some room.
            LinearAxis axis = new LinearAxis()
            {
                Title = TempAxis,
                Position = AxisPosition.Left,
                AxisTitleDistance = 16,
                MaximumPadding = 0.1,
                MinimumPadding = 0.1,
                AxislineStyle = LineStyle.Solid,
                MajorGridlineStyle=LineStyle.Solid,
                MajorStep = 10,
                MajorGridlineColor = baseGraphColor,
                TicklineColor = baseGraphColor,
                TextColor = baseGraphColor,
                IsZoomEnabled=false,
                IsPanEnabled=false,
                Key=axisKeyTemp,
            };
            return axis;
        }

        private DateTimeAxis CreateDateTimeAxis()
        {
            double max, min;
            // On the first build this gives the span ending now; on later builds it keeps the
            // current right edge and only changes the width.
            GetDatetimeAxisShowRange(out max, out min);

            dateTimeAxis = new DateTimeAxis()
            {
                Position = AxisPosition.Bottom,
                AxislineStyle = LineStyle.Solid,
                TicklineColor = baseGraphColor,
                TextColor = baseGraphColor,
                Maximum = max,
                Minimum = min,
                AbsoluteMaximum = DateTimeAxis.ToDouble(endDate),
                AbsoluteMinimum = DateTimeAxis.ToDouble(startDate),
                IsZoomEnabled = false,
                Key = axisKeyDate,
            };

            var max_pix = dateTimeAxis.Transform(dateTimeAxis.Maximum);
            var min_pix = dateTimeAxis.Transform(dateTimeAxis.Minimum);
            // Pans by the screen distance between the two ends of the range, measured on the axis
            // as it is now.
            dateTimeAxis.Pan(new ScreenPoint(min_pix, 0), new ScreenPoint(max_pix, 0));
            // Keeps the date label in step with user panning, since the visible range can change
            // without any rebuild.
            dateTimeAxis.AxisChanged += (a, b) =>
            {
                SetDateRangeStr();
            };
            SetDateRangeStr();
            return dateTimeAxis;
        }

        private void GetDatetimeAxisShowRange(out double max, out double min)
        {
            max = DateTimeAxis.ToDouble(endDate);
            min = DateTimeAxis.ToDouble(showMinDate);
            if (dateTimeAxis != null)
            {
                max = dateTimeAxis.ActualMaximum;
                min = max - (DateTimeAxis.ToDouble(GetTickDateTime()) - DateTimeAxis.ToDouble(DateTime.MinValue));
                // If the span would start before the window, it is pinned to the window start and
                // stretched forward, so a one-week view of a window opened 3 days ago shows the
                // first 7 days from startDate.
                if (min < DateTimeAxis.ToDouble(startDate))
                {
                    min = DateTimeAxis.ToDouble(startDate);
                    max = min + (DateTimeAxis.ToDouble(GetTickDateTime()) - DateTimeAxis.ToDouble(DateTime.MinValue));
                }
            }
        }
        private DateTime GetTickDateTime()
        {
            switch (_durationMode)
            {
                case DurationMode.HalfHour:
                    return DateTime.MinValue.AddMinutes(30);
                case DurationMode.TwoHours:
                    return DateTime.MinValue.AddHours(2);
                case DurationMode.SixHours:
                    return DateTime.MinValue.AddHours(6);
                case DurationMode.TwelveHours:
                    return DateTime.MinValue.AddHours(12);
                case DurationMode.OneDay:
                    return DateTime.MinValue.AddDays(1);
                case DurationMode.OneWeek:
                    return DateTime.MinValue.AddDays(7);
                case DurationMode.TwoWeeks:
                    return DateTime.MinValue.AddDays(14);
                case DurationMode.OneMounth:
                    return DateTime.MinValue.AddDays(30);
                default:
                    return DateTime.MinValue.AddDays(1);
            }
        }
        /// <summary>
        /// Called after each fetch to slide the window forward to the new endDate while keeping the
        /// user's view if it was panned away from the newest data.
        /// </summary>
        private void UpdateDateTimeAxis()
        {
            try
            {
                bool isMaximum = false;

                // Records, before the limits change, whether the view sits at the newest data,
                // which is the case in which it should follow new samples.
                if (dateTimeAxis.ActualMaximum == dateTimeAxis.AbsoluteMaximum)
                {
                    isMaximum = true;
                }

                dateTimeAxis.Maximum = DateTimeAxis.ToDouble(endDate);
                dateTimeAxis.Minimum = DateTimeAxis.ToDouble(showMinDate);
                dateTimeAxis.AbsoluteMaximum = DateTimeAxis.ToDouble(endDate);
                dateTimeAxis.AbsoluteMinimum = DateTimeAxis.ToDouble(startDate);

                if (isMaximum)
                {
                    // ActualMaximum still holds the old right edge here, so the difference times
                    // Scale gives the screen distance to shift; for example 15 seconds of new data
                    // moves the view 15 seconds right.
                    double pan = (dateTimeAxis.Maximum - dateTimeAxis.ActualMaximum) * dateTimeAxis.Scale;
                    dateTimeAxis.Pan(-pan);
                }
                plotModel.InvalidatePlot(true);
                // If the axes have not been built yet, dateTimeAxis is null and the exception is
                // swallowed by the empty catch, leaving the plot unchanged.
                SetDateRangeStr();
            }
            catch { }

        }

        private void SetDateRangeStr()
        {
            // ActualMaximum stays 0 until OxyPlot has laid the axis out, so the text falls back to
            // the range computed from showMinDate and endDate.
            if (dateTimeAxis.ActualMaximum == 0)
            {
                DateText = endDate.Date == showMinDate.Date
                    ? showMinDate.ToShortDateString()
                    : showMinDate.ToShortDateString() + " - " + endDate.ToShortDateString();
                return;
            }

            var min = DateTimeAxis.ToDateTime(dateTimeAxis.ActualMinimum);
            var max = DateTimeAxis.ToDateTime(dateTimeAxis.ActualMaximum);
            // A span within one calendar day shows a single date; otherwise both ends are shown,
            // for example a one-week view prints the first and the last day.
            DateText = min.Date == max.Date
                ? max.ToShortDateString()
                : min.ToShortDateString() + " - " + max.ToShortDateString();
        }

        /// <summary>
        /// シリーズ生成
        /// </summary>
        /// <returns>シリーズリスト</returns>
        private List<Series> CreateSeries()
        {
            // Series are drawn in the order added, so the status areas come first and the
            // temperature lines are painted over them.
            List<Series> series = new List<Series>();

            //障害・警告・通知表示
            CreateBackgroudSeries(ref series);

            //内部温度レベルとフィルター吸気温度
            series.Add(CreateLine(TEMPLEVEL_LINE, TempLevelLabel, TemperatureType.InsideLevel));
            // The level line uses the right axis and the intake line the left axis, as chosen
            // inside CreateLine.
            series.Add(CreateLine(TEMP_LINE, IntakeTempLabel, TemperatureType.Intake));

            // 保障温度
            List<DataPoint> specTempPointList = new List<DataPoint>();
            var specTemp = item.SpecEnvTempMax;
            // The guaranteed temperature is converted with the same formula as the intake line, so
            // both lines share the left axis in one unit.
            if (_temperatureUnit == TemperatureUnit.Fahrenheit)
            {
                specTemp = toFahrenheit(item.SpecEnvTempMax);
            }
            // 31 points, one per day from endDate minus 30 days to endDate, draw a flat dashed
            // line across the whole window; for a Celsius value of 35 all points have y = 35.
            for (int i = 30; i >= 0; i--)
            {
                specTempPointList.Add(new DataPoint(DateTimeAxis.ToDouble(endDate.AddDays(0 - i)), specTemp));
            }
            series.Add(new LineSeries
            {
                Color = SPECTEMP_LINE,
                ItemsSource = specTempPointList,
                LineStyle = LineStyle.Dash,
                StrokeThickness = strokeThickness,
                Title = SpecTempLabel,
                ToolTip = title,
                YAxisKey = axisKeyTemp
            });
            return series;
        }

        /// <summary>
        /// Draws one shaded rectangle per time block, and only the most severe level present in the
        /// block is used: error over warning over notice; blocks with no statuses add nothing.
        /// </summary>
        private void CreateBackgroudSeries(ref List<Series> series)
        {
            foreach (var group in timeBlocks)
            {
                string tooltip = string.Empty;
                var nlstr = "\r\n";
                // The tooltip lists every status in the block, across all three levels, even
                // though the fill color shows only the highest level.
                foreach (var err in group.errorStatus.Values)
                {
                    tooltip += (ErrorInfoSourceESCVPnet.StatusAbnormalString(err) + nlstr);
                }
                foreach (var warn in group.warningStatus.Values)
                {
                    tooltip += (ErrorInfoSourceESCVPnet.StatusWarningString(warn) + nlstr);
                }
                foreach (var notify in group.notifyStatus.Values)
                {
                    tooltip += (ErrorInfoSourceESCVPnet.StatusNotifyString(notify) + nlstr);
                }
                // TrimEnd with the characters of the line break removes any trailing CR and LF, so
                // the tooltip does not end with an empty line.
                tooltip = tooltip.TrimEnd(nlstr.ToArray());

                if (group.errorStatus.Count > 0)
                {
                    // The four corners trace the block from the bottom of the level axis up,
                    // across and down again; this needs levelLineAxis, which InitAxes must have
                    // set.
                    List<DataPoint> errorPointList = new List<DataPoint>();
                    errorPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.Start), levelLineAxis.Minimum));
                    errorPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.Start), levelLineAxis.Maximum));
                    errorPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.End), levelLineAxis.Maximum));
                    errorPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.End), levelLineAxis.Minimum));
                    AreaSeries errorArea = new AreaSeries
                    {
                        Color = ERROR_SIDELINE,
                        Fill = ERROR_BACKGROUND,
                        ItemsSource = errorPointList,
                        StrokeThickness = 2,
                        ToolTip = tooltip,
                        YAxisKey = axisKeyLevel
                    };
                    series.Add(errorArea);
                }
                else if (group.warningStatus.Count > 0)
                {
                    List<DataPoint> warningPointList = new List<DataPoint>();
                    warningPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.Start), levelLineAxis.Minimum));
                    warningPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.Start), levelLineAxis.Maximum));
                    warningPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.End), levelLineAxis.Maximum));
                    warningPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.End), levelLineAxis.Minimum));
                    AreaSeries warningArea = new AreaSeries
                    {
                        Color = WARNING_SIDELINE,
                        Fill = WARNING_BACKGROUND,
                        ItemsSource = warningPointList,
                        StrokeThickness = 2,
                        ToolTip = tooltip,
                        YAxisKey = axisKeyLevel
                    };
                    series.Add(warningArea);
                }
                else if (group.notifyStatus.Count > 0)
                {
                    List<DataPoint> notifyPointList = new List<DataPoint>();
                    notifyPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.Start), levelLineAxis.Minimum));
                    notifyPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.Start), levelLineAxis.Maximum));
                    notifyPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.End), levelLineAxis.Maximum));
                    notifyPointList.Add(new DataPoint(DateTimeAxis.ToDouble(group.End), levelLineAxis.Minimum));
                    AreaSeries notifyArea = new AreaSeries
                    {
                        Color = NOTIFY_SIDELINE,
                        Fill = NOTIFY_BACKGROUND,
                        ItemsSource = notifyPointList,
                        StrokeThickness = 2,
                        ToolTip = tooltip,
                        YAxisKey = axisKeyLevel
                    };
                    series.Add(notifyArea);
                }
            }
        }

        private LineSeries CreateLine(OxyColor color, string title, TemperatureType type = TemperatureType.Intake)
        {
            string axisKey;
            MarkerType markerType;
            OxyColor markerColor;
            if (type == TemperatureType.InsideLevel)      // 内部温度レベル
            {
                axisKey = axisKeyLevel;
                markerType = MarkerType.Square;
                markerColor = markerColor1;
            }
            else        // フィルター吸気温度
            {
                axisKey = axisKeyTemp;
                markerType = MarkerType.Circle;
                markerColor = markerColor2;
            }
            // Points are built from the current history and unit, so calling this after a unit
            // change gives converted values.
            List<DataPoint> pointList = createData(type);

            int stThickness = strokeThickness;
            // The two shortest views get a thinner line and keep their markers; longer views keep
            // the thicker line and drop markers, because dense samples would hide the line.
            if (_durationMode == DurationMode.HalfHour || _durationMode == DurationMode.TwoHours)
            {
                stThickness = strokeThicknessSmall;
            }
            else
            {
                markerType = MarkerType.None;
            }

            Thread.Sleep(30);

            LineSeries series = new LineSeries
            {
                Color = color,
                ItemsSource = pointList,
                Title = title,
                StrokeThickness = stThickness,
                InterpolationAlgorithm = null,    // not smoothed (OxyPlot 2.x has no Smooth flag)
                MarkerType = markerType,
                MarkerFill = markerColor,
                MarkerSize = markerSize,
                YAxisKey = axisKey,
            };
            return series;
        }

        private List<DataPoint> createData(TemperatureType type = TemperatureType.Intake)
        {
            // An empty or null history gives an empty list, so the series still exists and the
            // chart simply has no line.
            List<DataPoint> pointList = new List<DataPoint>();
            if (history.TempInfoList == null || history.TempInfoList.Count == 0)
                return pointList;
            if (type == TemperatureType.InsideLevel)      // 内部温度レベル
            {
                foreach (TemperatureInfo info in history.TempInfoList)
                    pointList.Add(new DataPoint(DateTimeAxis.ToDouble(info.DateTime), info.TemperatureLevel));
            }
            else        // フィルター吸気温度
            {
                if (_temperatureUnit == TemperatureUnit.Fahrenheit)
                {
                    foreach (TemperatureInfo info in history.TempInfoList)
                    {
                        // Converted values are rounded to one decimal place, for example 23.5 °C
                        // gives 74.3 °F.
                        var temp = Math.Round(toFahrenheit(info.Temperature), 1);
                        pointList.Add(new DataPoint(DateTimeAxis.ToDouble(info.DateTime), temp));
                    }
                }
                else
                {
                    foreach (TemperatureInfo info in history.TempInfoList)
                        pointList.Add(new DataPoint(DateTimeAxis.ToDouble(info.DateTime), info.Temperature));
                }
            }

            return pointList;
        }
        #endregion プライベートメソッド

        #region コマンド
        /// <summary>
        /// 「-」ボタン押下
        /// </summary>
        public void Shrinking()
        {
            // Moves to the next longer span; the caller must keep to IsEnableShrinking, since
            // there is no bounds check here.
            _durationMode++;

            endDate = DateTime.Now;
            // The window is reset to the last 30 days ending now, so the new visible span is
            // measured against a fresh end.
            startDate = DateTime.Now.AddDays(-30);

            IsEnableExpanding = true;
            if (_durationMode == DurationMode.OneMounth)
            {
                IsEnableShrinking = false;
            }

            // The series are rebuilt only when arriving at TwoHours or SixHours, because going
            // from TwoHours to SixHours changes line thickness and markers; other steps reuse the
            // existing series and rebuild only the axes.
            if (_durationMode == DurationMode.SixHours || _durationMode == DurationMode.TwoHours)
            {
                DataChange(true, true);
            }
            else
            {
                DataChange(true, false);
            }

            // Only the half-hour view refreshes by itself; every other mode stops the timer.
            if (_durationMode == DurationMode.HalfHour)
            {
                UpdateTimerStart();
            }
            else
            {
                UpdateTimerEnd();
            }

        }

        /// <summary>
        /// 「＋」ボタン押下
        /// </summary>
        public void Expanding()
        {
            // Moves to the next shorter span; the caller must keep to IsEnableExpanding, since
            // there is no bounds check here.
            _durationMode--;

            endDate = DateTime.Now;
            startDate = DateTime.Now.AddDays(-30);

            IsEnableShrinking = true;
            if (_durationMode == DurationMode.HalfHour)
            {
                IsEnableExpanding = false;
            }

            // Arriving at TwoHours or HalfHour rebuilds the series, which covers the step from
            // SixHours to TwoHours where markers come back and the line gets thinner.
            if (_durationMode <= DurationMode.TwoHours)
            {
                DataChange(true, true);
            }
            else
            {
                DataChange(true, false);
            }

            if (_durationMode == DurationMode.HalfHour)
            {
                UpdateTimerStart();
            }
            else
            {
                UpdateTimerEnd();
            }
        }

        /// <summary>
        /// 吸気温度の表示単位の変更
        /// </summary>
        public void TemperatureModeChange()
        {
            // Only the series depend on the unit, so the axes and the current view are kept.
            DataChange(false, true);
        }
        #endregion コマンド

        #region 単位判定メソッド
        private static double toFahrenheit(double celcius)
        {
            // Standard Celsius to Fahrenheit formula, for example 40 gives 104.
            return celcius * 1.8 + 32;
        }
        #endregion 単位判定メソッド

        #region 状態取得・更新メソッド
        /// <summary>
        /// Fetches history, trims it to the 30-day window, rebuilds status blocks and series, moves
        /// the time axis and optionally calls saveFunc with filepath; it runs on a worker task and
        /// does nothing if another call is still marked as updating.
        /// </summary>
        private void UpdateInformation(NodeItemData node, System.Threading.CancellationToken cancelToken, Func<string, bool> saveFunc = null, string filepath = null)
        {
            try
            {
                Monitor.Enter(this);
                // Returning here still runs the finally below and releases the lock, but it skips
                // the outer finally, so the running fetch's updating flag is left alone.
                if (updating)
                    return;
                updating = true;
            }
            finally
            {
                Monitor.Exit(this);
            }

            try
            {
                lock (historyLock)
                {
                //本体から最新の情報取得
                lastErrorIndex = -1;

                // The error list is cleared because lastErrorIndex was just reset to -1, so the
                // fetch returns the full error list again.
                if (history.EerrorList != null)
                {
                    //取得するのはエラーだけで良い
                    history.EerrorList.Clear();
                }
                if (history.TempInfoList != null && history.TempInfoList.Count > 0)
                {
                    //前回取得時点から更新があるならば、今回データ取得時に前回最後のデータからの
                    //取得が行われるため、前回最後のデータは開放しておかないと重なる。
                    history.TempInfoList.RemoveAt(history.TempInfoList.Count - 1);
                    // If removing the last sample left the list empty, lastTempIndex keeps its
                    // previous value.
                    if (history.TempInfoList.Count > 0)
                    {
                        lastTempIndex = history.TempInfoList[history.TempInfoList.Count - 1].ItemIndex;
                    }
                }

                // history is passed by reference and filled in place with errors and the samples
                // after lastTempIndex.
                MonitorEngine.engine.GetProjectorHistory2(item.ID, cancelToken, true, lastErrorIndex, true, lastTempIndex, ref history);
                // A cancelled fetch skips the display update and the save, and ends in the empty
                // catch for OperationCanceledException.
                if (cancelToken.IsCancellationRequested == true)
                    throw new OperationCanceledException();

                //返ってきたら表示更新
                endDate = DateTime.Now;
                // The window is moved to end now, and everything before its start is trimmed
                // below.
                startDate = DateTime.Now.AddDays(-30);
                while (history.EerrorList.Count > 0)
                {
                    // Errors still open have End equal to DateTime.MinValue and are never trimmed;
                    // the loop stops at the first entry that is not old, so only a leading run is
                    // removed.
                    if (history.EerrorList[0].End != DateTime.MinValue && history.EerrorList[0].End < startDate)
                    {
                        //古いデータなので除去
                        history.EerrorList.RemoveAt(0);
                    }
                    else
                    {
                        break;
                    }
                }
                // Samples are dropped from the front until one falls inside the window, which
                // assumes the list is in time order.
                while (history.TempInfoList.Count > 0)
                {
                    if (history.TempInfoList[0].DateTime < startDate)
                    {
                        //古いデータなので除去
                        history.TempInfoList.RemoveAt(0);
                    }
                    else
                    {
                        break;
                    }
                }

                //背景レイヤーの生成
                MakeTimeBlock();

                // Only the series are rebuilt, so the axes and the user's current view stay in
                // place.
                DataChange(false, true);
                // Runs after the series, so the axis moves to the new endDate and the plot is
                // redrawn with the new data in one pass.
                UpdateDateTimeAxis();
                }

                if (saveFunc != null)
                {
                    // Called after the display update, so the file holds the same data as the
                    // refreshed chart, including the new time blocks.
                    saveFunc(filepath);
                }
            }
            catch (System.OperationCanceledException) { }
            catch (Exception e0)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "GetProjectorHistoryInformation", e0);
            }
            finally
            {
                try
                {
                    Monitor.Enter(this);
                    // Cleared in finally so a failed or cancelled fetch does not block the next
                    // timer tick or save.
                    updating = false;
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// 表示対象のPJステートの判断
        /// </summary>       
        /// <param name="level"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool IsPJStatusShowGraph(int level, int status)
        {
            // Network errors are not drawn: an open entry is closed at the start of the next
            // network error instead (see MakeTimeBlock). Every other status passes.
            bool result = true;
            if (IsPJStatusNetworkError(level, status))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// ネットワーク通信エラーの判断
        /// </summary>       
        /// <param name="level"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool IsPJStatusNetworkError(int level, int status)
        {
            // True only for ERROR entries whose status the status helper class reports as a
            // network error.
            bool ret = false;
            if (level == (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelAbnormal)
            {
                if (ErrorInfoSourceESCVPnet.IsStatusAbnormalNetworkError((ErrorInfoSourceESCVPnet.StatusAbnormal)status))
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 背景レイヤー用の情報を生成
        /// </summary>
        private void MakeTimeBlock()
        {
            // Rebuilt from scratch on every fetch, so blocks never carry over from an earlier
            // history.
            timeBlocks.Clear();
            if (history.EerrorList == null)
                return;
            // Holds every block boundary in time order; keys and values are the same time, and
            // duplicate times are added only once.
            SortedList<DateTime, DateTime> tempTime = new SortedList<DateTime, DateTime>();
            for (int i = 0; i < history.EerrorList.Count; i++)
            {
                var err = history.EerrorList[i];
                // Entries that do not pass the filter are removed in place and the index is
                // stepped back, so the next entry is not skipped.
                if (IsPJStatusShowGraph(err.Level, err.Information) == false)
                {
                    // 表示対象外のPJステートの場合は、リストから除外する。
                    history.EerrorList.Remove(err);
                    --i;
                    continue;
                }
                // A boundary 1 ms before the start makes the block that follows begin exactly at
                // err.Start, so the coverage test below counts this entry.
                DateTime keyT = err.Start.AddMilliseconds(-1);
                if (!tempTime.ContainsKey(keyT))
                {
                    tempTime.Add(keyT, keyT);
                }

                DateTime endTime = DateTime.Now;
                // An entry with End equal to DateTime.MinValue is still open; it is extended to
                // DateTime.MaxValue, or to the start of the first later network error found.
                if (err.End == DateTime.MinValue)
                {
                    endTime = DateTime.MaxValue;
                    // The end is written back into the entry, so the coverage test below and CSV
                    // export see the closed range.
                    err.End = DateTime.MaxValue;
                    try
                    {
                        DateTime nwend = DateTime.MaxValue;
                        bool findNW = false;
                        // The search reads entries after i that the outer loop has not filtered
                        // yet, so it can find network-error entries that this method later removes
                        // from the list.
                        for (int j = i + 1; j < history.EerrorList.Count; j++)
                        {
                            var nw = history.EerrorList[j];
                            if (nw != null && IsPJStatusShowGraph(nw.Level, nw.Information) == false)
                            {
                                if (IsPJStatusNetworkError(nw.Level, nw.Information))
                                {
                                    findNW = true;
                                    nwend = nw.Start;
                                    break;
                                }
                            }
                        }
                        if (findNW)
                        {
                            endTime = nwend;
                            err.End = nwend;
                        }
                    }
                    catch { }
                }
                else
                {
                    endTime = err.End;
                }
                if (!tempTime.ContainsKey(endTime))
                {
                    tempTime.Add(endTime, endTime);
                }
            }
            if (tempTime.Count == 0)
                return;

            // Each pair of neighbouring boundaries becomes a block; for entries 10:00–10:30 and
            // 10:15–11:00 the boundaries are 09:59:59.999, 10:14:59.999, 10:30 and 11:00, giving
            // blocks from 10:00, from 10:15 and from 10:30:00.001.
            for (int i = 0; i < tempTime.Count - 1; i++)
            {
                // Adding back the 1 ms keeps neighbouring blocks from sharing an instant: each
                // block starts just after the previous boundary.
                var start = tempTime.ElementAt(i).Value.AddMilliseconds(1);
                var end = tempTime.ElementAt(i + 1).Value;
                TimeBlock block = new TimeBlock(start, end);

                foreach (var err in history.EerrorList)
                {
                    // An entry belongs to a block when the block's start falls within it; in the
                    // example the 10:15 block gets both entries and the 10:30:00.001 block only
                    // the second.
                    if (block.Start >= err.Start && block.Start <= err.End)
                    {
                        if (err.Level == (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelAbnormal)
                        {
                            var priority = ErrorInfoSourceESCVPnet.StatusAbnormalSortPriority((ErrorInfoSourceESCVPnet.StatusAbnormal)err.Information);

                            // Statuses are keyed by their sort priority, so a second status with
                            // the same priority in one block is not added.
                            if (!block.errorStatus.ContainsKey(priority))
                            {
                                block.errorStatus.Add(priority, (ErrorInfoSourceESCVPnet.StatusAbnormal)err.Information);
                            }
                        }
                        else if (err.Level == (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelWarning)
                        {
                            var priority = ErrorInfoSourceESCVPnet.StatusWarningSortPriority((ErrorInfoSourceESCVPnet.StatusWarning)err.Information);

                            if (!block.warningStatus.ContainsKey(priority))
                            {
                                block.warningStatus.Add(priority, (ErrorInfoSourceESCVPnet.StatusWarning)err.Information);
                            }
                        }
                        else if (err.Level == (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelNotify)
                        {
                            var priority = ErrorInfoSourceESCVPnet.StatusNotifySortPriority((ErrorInfoSourceESCVPnet.StatusNotify)err.Information);

                            if (!block.notifyStatus.ContainsKey(priority))
                            {
                                block.notifyStatus.Add(priority, (ErrorInfoSourceESCVPnet.StatusNotify)err.Information);
                            }
                        }
                    }
                }
                // Blocks in gaps between entries are also kept, with empty status lists; they draw
                // nothing and add no CSV status.
                timeBlocks.Add(block);
            }
        }
        #endregion 状態取得・更新メソッド

        #region データ保存用メソッド
        /// <summary>
        /// Blocks the calling thread until a fresh fetch has run and the file is written; any
        /// failure is swallowed.
        /// </summary>
        public void SaveData(string filename)
        {
            try
            {
                //自動更新の停止
                UpdateTimerEnd();

                // Waits for any fetch already running, so the save fetch starts on settled
                // history.
                TaskLoadProjectorHistory.Wait();
                TaskLoadProjectorHistory = Task.Run(() =>
                {
                    // SaveDataInternal is passed as the callback so the file is written inside the
                    // fetch, after the history and time blocks have been refreshed.
                    UpdateInformation(item, CancelTokenLoadProjectorHistory.Token, SaveDataInternal, filename);
                });
                TaskLoadProjectorHistory.Wait();
            }
            catch
            {
                //何も行わない
            }
            finally
            {
                //自動更新の再開（半時間表示時のみ）
                if (_durationMode == DurationMode.HalfHour)
                {
                    // Runs in finally so the half-hour view resumes refreshing even if the save
                    // failed.
                    UpdateTimerStart();
                }
            }
        }

        /// <summary>
        /// Writes one CSV row per temperature sample with date, time, level, air temperature in
        /// both units and the statuses of the block that contains the sample; returns false if
        /// writing fails.
        /// </summary>
        public bool SaveDataInternal(string filename)
        {
            try
            {
                StringBuilder csv = new StringBuilder();
                csv.Append("Date,Time,Internal Temp Level,Air Temp(Celsius),Air Temp(Fahrenheit),Status" + Environment.NewLine);
                if (history.TempInfoList != null && history.TempInfoList.Count > 0)
                {
                    // Not reset per sample: samples and blocks are both walked in time order, so
                    // each sample continues the block search where the last one stopped.
                    int timerBlockIndex = 0;
                    foreach (var info in history.TempInfoList)
                    {
                        csv.Append(info.DateTime.ToString("yyyy-MM-dd"));
                        csv.Append(",");
                        csv.Append(info.DateTime.ToString("HH:mm"));
                        csv.Append(",");
                        csv.Append(Convert.ToString(info.TemperatureLevel, CultureInfo.InvariantCulture));
                        csv.Append(",");
                        csv.Append(Convert.ToString(info.Temperature, CultureInfo.InvariantCulture));
                        csv.Append(",");
                        csv.Append(toFahrenheit(info.Temperature).ToString(CultureInfo.InvariantCulture));
                        csv.Append(",");
                        // Blocks that end before the sample are passed over and stay passed for
                        // later samples.
                        for (; timerBlockIndex < timeBlocks.Count; timerBlockIndex++)
                        {
                            var timerBlock = timeBlocks[timerBlockIndex];
                            // A sample before the next block has no status; the index stays put so
                            // later samples can still match that block.
                            if (info.DateTime < timerBlock.Start)
                            {
                                break;
                            }
                            // On a match the loop breaks without moving the index, so the
                            // following samples in the same block get the same statuses.
                            if (info.DateTime >= timerBlock.Start && info.DateTime <= timerBlock.End)
                            {
                                //Status情報
                                foreach (var tbAbnormal in timerBlock.errorStatus.Values)
                                {
                                    // The English status texts are used, while the chart tooltips
                                    // use the helper's other status text methods.
                                    csv.Append(ErrorInfoSourceESCVPnet.StatusAbnormalStringEn(tbAbnormal));
                                    csv.Append(@"/");
                                }
                                foreach (var tbWarn in timerBlock.warningStatus.Values)
                                {
                                    csv.Append(ErrorInfoSourceESCVPnet.StatusWarningStringEn(tbWarn));
                                    csv.Append(@"/");
                                }
                                foreach (var tbNotify in timerBlock.notifyStatus.Values)
                                {
                                    csv.Append(ErrorInfoSourceESCVPnet.StatusNotifyStringEn(tbNotify));
                                    csv.Append(@"/");
                                }
                                // Drops the trailing slash after the last status; if the block had
                                // no statuses the last character is the comma and nothing is
                                // removed.
                                if (csv[csv.Length - 1] == '/')
                                {
                                    csv.Remove(csv.Length - 1, 1);
                                }
                                break;
                            }
                        }
                        // Every row ends the same way, so a row with no block ends with an empty
                        // status column.
                        csv.Append(Environment.NewLine);
                    }
                }
                // Overwrites any existing file, and the UTF-8 encoding created with true writes a
                // byte-order mark at the start.
                using (StreamWriter sw = new StreamWriter(filename, false, new UTF8Encoding(true)))
                {
                    sw.Write(csv);
                    sw.Close();
                }
                return true;
            }
            catch (Exception e0)
            {
                Tools.DebugLog("SaveData", LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, " - Write Failed.");
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "SaveData", e0);
            }
            return false;
        }
        #endregion データ保存用メソッド

        #region 自動更新処理メソッド
        private void UpdateTimerStart()
        {
            try
            {
                // Any older timer is stopped first, so only one timer fires at a time.
                UpdateTimerEnd();
                // タイマー生成
                UpdateTimer = new System.Timers.Timer();
                // 処理実行のハンドラを設定
                UpdateTimer.Elapsed += new ElapsedEventHandler(OnElapsedUpdateTimer);
                // Every 15 seconds, repeating, each tick starts a fetch through
                // OnElapsedUpdateTimer.
                UpdateTimer.Interval = 15000;           // 15000ミリ秒（15秒）毎
                UpdateTimer.AutoReset = true;           // 繰り返し指定
                UpdateTimer.Enabled = true;             // 実行可能に設定
                // 停止していた場合もあるので開始にしておく
                UpdateTimer.Start();
            }
            catch (Exception e0)
            {
                // If setup fails the timer is dropped, so the half-hour view simply does not
                // refresh.
                string sss = e0.ToString();
                UpdateTimer = null;
            }
        }

        private void UpdateTimerEnd()
        {
            if (UpdateTimer != null)
            {
                // タイマーを停止
                UpdateTimer.Stop();
                // Dropping the reference after Stop lets UpdateTimerStart and this method tell
                // from null whether a timer is active.
                UpdateTimer = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; a tick that finds a fetch still running is skipped instead
        /// of queued.
        /// </summary>
        private void OnElapsedUpdateTimer(object sender, ElapsedEventArgs args)
        {
            lock (this)
            {
                if (updating)
                    return;
            }

            // Replaces the stored task, so UnInit and SaveData wait on the fetch started by the
            // latest tick.
            TaskLoadProjectorHistory = Task.Run(() =>
            {
                UpdateInformation(item,CancelTokenLoadProjectorHistory.Token);
            });
        }
        #endregion 自動更新処理メソッド


        /// <summary>
        /// Puts the item's name into the localized title format.
        /// </summary>
        public string TitleLabel => string.Format(Resources.LOC_TEMPERATURE_HISTORY_TITLE, item.Name);

        public string TempLevelLabel => Resources.LOC_INTERNAL_TEMP_LEVEL;

        public string IntakeTempLabel => Resources.LOC_AIR_TEMP;

        public string SpecTempLabel => Resources.LOC_GUARANTEED_OPERATION_TEMP;

        /// <summary>
        /// The dots mark that the save command opens a further step before writing.
        /// </summary>
        public string SaveLabel => Resources.LOC_SAVE + "...";

        public string ErrorLevelLabel => Resources.LOC_ABNORMAL;

        public string WarningLevelLabel => Resources.LOC_WARNING;

        public string NormalLevelLabel => Resources.LOC_NORMAL;

        public string TempAxis => Resources.LOC_TEMP;
        public string LevelAxis => Resources.LOC_LEVEL;
    }
}
