/*
 * Draws a horizontal timeline with 25 time-label ticks around SelectedTime, bars for recorded
 * video segments and clickable alert blocks. The user changes the time by dragging the top border
 * and changes the tick interval with the mouse wheel. OnApplyTemplate fetches the template parts,
 * attaches a horizontal-only drag behavior and calls Update, which rebuilds the ticks and derives
 * the tick width and pixels-per-second that later positioning uses. A drag writes the border's
 * translation into _tempOffsetX and SelectedTime, and the drag-finish handler folds it into the
 * stored offsets and raises TimeChanged. Every SelectedTime change goes through
 * OnSelectedTimeChanged, which shifts the ticks and moves bars and alerts by their stored base
 * position plus those offsets.
 */
using HandyControl.Data;
using HandyControl.Interactivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace CyveNo.Styles.Controls
{

    /// <summary>
    /// OnApplyTemplate also reads PART_CanvasVideoHistory, PART_CanvasMessage and txtSelectedTime,
    /// and CheckNull additionally requires PART_CanvasVideoHistory, although only four parts are
    /// declared in these attributes.
    /// </summary>
    [TemplatePart(Name = ElementBorderTop, Type = typeof(Border))]
    [TemplatePart(Name = ElementTextBlockMove, Type = typeof(TextBlock))]
    [TemplatePart(Name = ElementTextBlockSelected, Type = typeof(TextBlock))]
    [TemplatePart(Name = ElementCanvasSpe, Type = typeof(Canvas))]
    public class TimeBar : System.Windows.Controls.Control
    {
        /// <summary>
        /// These names are passed to GetTemplateChild in OnApplyTemplate, so the control template
        /// must use exactly these element names.
        /// </summary>
        private const string ElementBorderTop = "PART_BorderTop";
        private const string ElementTextBlockMove = "PART_TextBlockMove";
        private const string ElementTextBlockSelected = "PART_TextBlockSelected";
        private const string ElementCanvasSpe = "PART_CanvasSpe";
        private const string ElementCanvasVideoHistory = "PART_CanvasVideoHistory";
        private const string ElementCanvasAlertMessage = "PART_CanvasMessage";
        private const string TextBlockSelectedTime = "txtSelectedTime";
        private Border _borderTop;
        /// <summary>
        /// Text block that follows the mouse and shows the time under the pointer;
        /// UpdateMouseFollowBlockPos sets its text and left margin.
        /// </summary>
        public TextBlock _textBlockMove ;
        /// <summary>
        /// Full "yyyy-MM-dd HH:mm:ss" text of the time under the mouse, kept alongside the shorter
        /// time-only text shown in _textBlockMove.
        /// </summary>
        public  string _textBlockMoveDate;
        private TextBlock _textBlockSelected;
        private Canvas _canvasSpe;
        private Canvas _canvasVideoHistory;
        private Canvas _canvasMessages;

        private TextBlock _textBlockSelectedTime;
        /// <summary>
        /// True between a left press on the top border and the start or end of a drag; while set,
        /// OnSelectedTimeChanged keeps the current offset instead of recomputing it from
        /// TimeBarDate.
        /// </summary>
        private bool _borderTopIsMouseLeftButtonDown;
        /// <summary>
        /// Field copy of IsDragging, assigned together with it in the drag handlers and read in the
        /// hot paths instead of the dependency property.
        /// </summary>
        private bool _isDragging;
        //是否有选择时间的改变 防止 mousewheel的时候在遇到视频状态块被清理的问题
        private bool _isSelectedTimeChanged = false;

        //是否重置状态条位置 防止 openedcallback 调用后面了
        private bool _isResetHisSources = false;

        //是否历史视频点是否加载完毕  防止 openedcallback 调用 事件同步
        public bool _isLoadHisSources = false;
        /// <summary>
        /// Pixel width of one tick, TimeBarWidth divided by the tick count; for example 1000 / 25 =
        /// 40.
        /// </summary>
        private double _itemWidth;
        /// <summary>
        /// SelectedTime captured when a drag begins; drag offsets are applied to this value, and
        /// TimeChanged fires only if the final time differs from it.
        /// </summary>
        private DateTime _mouseDownTime;
        /// <summary>
        /// Clamped copy of SpeIndex in the range 0..4, used to index _timeSpeList and choose the
        /// rounding in TimeConvert.
        /// </summary>
        private int _speIndex;
        /// <summary>
        /// Live horizontal translation of the top border during a drag; zero outside a drag.
        /// </summary>
        private double _tempOffsetX;
        /// <summary>
        /// Updated from TimeBarDate on time and scale changes and from the finished drag, and
        /// wrapped modulo TimeBarWidth.
        /// </summary>
        private double _totalOffsetX;  //用于更新状态条 位置
        /// <summary>
        /// Same committed drag offset as _totalOffsetX but without wrapping; added to each bar's
        /// stored base position when bars and alerts are repositioned.
        /// </summary>
        private double _HisSourcesTotalOffsetX;  //用于更新状态条 位置
        /// <summary>
        /// Snapshot of HistoryVideoSources taken at each redraw, so drawing iterates a local list
        /// rather than the bound collection.
        /// </summary>
        private List<VideoStateItem> RealVideoSources = new List<VideoStateItem>();
        private List<AlertMessageItem> RealMessages = new List<AlertMessageItem>();
        private readonly List<SpeTextBlock> _speBlockList = new List<SpeTextBlock>();
        /// <summary>
        /// Milliseconds per tick for each scale index: 1 hour, 30 minutes, 10 minutes, 5 minutes
        /// and 1 minute.
        /// </summary>
        private readonly List<int> _timeSpeList = new List<int> { 3600000, 1800000, 600000, 300000, 60000 };
        /// <summary>
        /// Pixels per second at the current scale, derived from the first two tick times; at index
        /// 0 with 40 px ticks it is 40 / 3600 ≈ 0.011.
        /// </summary>
        private double _singleSecondWidth;
        /// <summary>
        /// Update resets this to 25 before building ticks, so 25 is the count every layout pass
        /// uses.
        /// </summary>
        private int _speCount = 24;
        private readonly bool _isLoaded;

        public TimeBar()
        {
            // Because this is set here and never changed, OnApplyTemplate always runs Update.
            _isLoaded = true;
        }

        /// <summary>
        /// 进度条宽度
        /// </summary>
        public double TimeBarWidth
        {
            get { return (double)GetValue(TimeBarWidthProperty); }
            set { SetValue(TimeBarWidthProperty, value); }
        }

        /// <summary>
        /// Has no change callback; a new width takes effect the next time Update runs, for example
        /// from a render-size change.
        /// </summary>
        public static readonly DependencyProperty TimeBarWidthProperty =
            DependencyProperty.Register("TimeBarWidth", typeof(double), typeof(TimeBar), new PropertyMetadata((double)1000));

        /// <summary>
        /// 代表进度条00:00:00秒的日期
        /// </summary>
        public DateTime TimeBarDate
        {
            get { return (DateTime)GetValue(TimeBarDateProperty); }
            set { SetValue(TimeBarDateProperty, value); }
        }

        /// <summary>
        /// Reference date from which OnSelectedTimeChanged and ChangeSqe measure the offset of
        /// SelectedTime; the DateTime.Now default is evaluated once, when the property is
        /// registered.
        /// </summary>
        public static readonly DependencyProperty TimeBarDateProperty =
            DependencyProperty.Register("TimeBarDate", typeof(DateTime), typeof(TimeBar), new PropertyMetadata(DateTime.Now));

        /// <summary>
        /// 历史视频
        /// </summary>
        public ObservableCollection<VideoStateItem> HistoryVideoSources
        {
            get { return (ObservableCollection<VideoStateItem>)GetValue(HistoryVideoSourceProperty); }
            set { SetValue(HistoryVideoSourceProperty, value); }
        }

        /// <summary>
        /// The default collection in the metadata is one instance shared by every TimeBar that does
        /// not assign its own.
        /// </summary>
        public static readonly DependencyProperty HistoryVideoSourceProperty =
            DependencyProperty.Register("HistoryVideoSources", typeof(ObservableCollection<VideoStateItem>)
                , typeof(TimeBar)
                , new PropertyMetadata(new ObservableCollection<VideoStateItem>(), OnHistoryVideoSourcesChanged));

        /// <summary>
        /// Runs only when the property is assigned a new collection, not when items are added to or
        /// removed from an existing ObservableCollection.
        /// </summary>
        private static void OnHistoryVideoSourcesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            TimeBar control = dependencyObject as TimeBar;
            if (control != null && control.HistoryVideoSources != null)
            {
                control.OnHistoryVideoSourcesChanged(control.HistoryVideoSources);
            }
        }

        /// <summary>
        /// Only empties the canvas for an empty collection; non-empty collections are drawn later
        /// by AddSpeHisSources.
        /// </summary>
        private void OnHistoryVideoSourcesChanged(ObservableCollection<VideoStateItem> _HisVideoSources)
        {
            if (_HisVideoSources.Count == 0)
            {
                if (_canvasVideoHistory != null)
                    _canvasVideoHistory.Children.Clear();
            }
        }

        /// <summary>
        /// 历史报警信息
        /// </summary>
        public ObservableCollection<AlertMessageItem> AlertMessages
        {
            get { return (ObservableCollection<AlertMessageItem>)GetValue(AlertMessagesProperty); }
            set { SetValue(AlertMessagesProperty, value); }
        }

        public static readonly DependencyProperty AlertMessagesProperty =
            DependencyProperty.Register("AlertMessages", typeof(ObservableCollection<AlertMessageItem>)
                , typeof(TimeBar)
                , new PropertyMetadata(new ObservableCollection<AlertMessageItem>(), OnAlertMessagesChanged));

        /// <summary>
        /// Like the video callback, this fires on replacing the collection, not on item changes
        /// inside it.
        /// </summary>
        private static void OnAlertMessagesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            TimeBar control = dependencyObject as TimeBar;
            if (control != null && control.AlertMessages != null)
            {
                control.OnAlertMessagesChanged(control.AlertMessages);
            }
        }

        /// <summary>
        /// Exits while the template is not applied yet, since the canvases are still null;
        /// otherwise redraws every alert block.
        /// </summary>
        private void OnAlertMessagesChanged(ObservableCollection<AlertMessageItem> messages)
        {
            if (_canvasVideoHistory == null)
            {
                return;
            }
            AddAlertMessages();
        }

        /// <summary>
        /// 历史报警信息控制显示
        /// </summary>
        public Visibility AlertMessageVisiblity
        {
            get { return (Visibility)GetValue(AlertMessageVisiblityProperty); }
            set { SetValue(AlertMessageVisiblityProperty, value); }
        }

        public static readonly DependencyProperty AlertMessageVisiblityProperty =
            DependencyProperty.Register("AlertMessageVisiblity", typeof(Visibility)
                , typeof(TimeBar), new PropertyMetadata(Visibility.Visible, OnAlertMessageVisiblityChanged));

        /// <summary>
        /// Needs no code: each alert button binds its Visibility to AlertMessageVisiblity in
        /// AddAlertMessages, so a change applies without redrawing.
        /// </summary>
        private static void OnAlertMessageVisiblityChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
        }

        /// <summary>
        /// 选中时间的格式化方式
        /// </summary>
        public string TimeFormat
        {
            get { return (string)GetValue(TimeFormatProperty); }
            set { SetValue(TimeFormatProperty, value); }
        }

        /// <summary>
        /// Format for the selected-time texts; tick labels use "HH:mm" independently.
        /// </summary>
        public static readonly DependencyProperty TimeFormatProperty =
            DependencyProperty.Register("TimeFormat", typeof(string), typeof(TimeBar), new PropertyMetadata("HH:mm:ss"));

        /// <summary>
        /// 状态条是否在拖动
        /// </summary>
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        /// <summary>
        /// Set true while the top border is being dragged and false when the drag finishes, for
        /// outside code that needs to know a drag is running.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.Register("IsDragging", typeof(bool), typeof(TimeBar), new PropertyMetadata(false));

        /// <summary>
        /// 状态条是否正在控制器鼠标滚轮调节缩放
        /// </summary>
        public bool IsOnMouseWheel
        {
            get { return (bool)GetValue(IsOnMouseWheelProperty); }
            set { SetValue(IsOnMouseWheelProperty, value); }
        }

        /// <summary>
        /// True only while ChangeSqe refreshes the layout after a scale change.
        /// </summary>
        public static readonly DependencyProperty IsOnMouseWheelProperty =
            DependencyProperty.Register("IsOnMouseWheel", typeof(bool), typeof(TimeBar), new PropertyMetadata(false));

        public bool ShowSpeStr
        {
            get { return (bool)GetValue(ShowSpeStrProperty); }
            set { SetValue(ShowSpeStrProperty, value); }
        }

        /// <summary>
        /// Turned on and back off by SetIsShowSpeStr on a background thread, so the interval label
        /// is shown for about five seconds.
        /// </summary>
        public static readonly DependencyProperty ShowSpeStrProperty =
            DependencyProperty.Register("ShowSpeStr", typeof(bool), typeof(TimeBar), new PropertyMetadata(false));

        internal string SpeStr
        {
            get { return (string)GetValue(SpeStrProperty); }
            set { SetValue(SpeStrProperty, value); }
        }

        /// <summary>
        /// Interval label text, assigned by the SpeIndex setter for the current index.
        /// </summary>
        internal static readonly DependencyProperty SpeStrProperty =
            DependencyProperty.Register("SpeStr", typeof(string), typeof(TimeBar), new PropertyMetadata("间隔1小时"));

        /// <summary>
        /// 状态条选中的时间
        /// </summary>
        public DateTime SelectedTime
        {
            get { return (DateTime)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }

        /// <summary>
        /// Default is default(DateTime), the minimum DateTime, until a caller assigns a real time.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeProperty =
            DependencyProperty.Register("SelectedTime", typeof(DateTime), typeof(TimeBar)
                , new PropertyMetadata(default(DateTime), OnSelectedTimeChanged));

        /// <summary>
        /// Changes before the template is applied are only stored; the visuals catch up when
        /// OnApplyTemplate calls Update.
        /// </summary>
        private static void OnSelectedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeBar control = d as TimeBar;
            if (control != null)
            {
                if (control._textBlockSelected != null)
                {
                    control.OnSelectedTimeChanged((DateTime)e.NewValue);
                }
            }
        }

        public void OnSelectedTimeChanged(DateTime time)
        {
            // Nothing in this class sets this flag back to false, so after the first time change
            // UpdateSpeHisSources and UpdateAlertSources reposition on every call.
            _isSelectedTimeChanged = true;
            _textBlockSelected.Text = time.ToString(TimeFormat);
            // During a drag or while the border is pressed, the offset comes from the drag;
            // otherwise it is rebuilt from the distance to TimeBarDate, for example 1 hour at
            // index 0 with 40 px ticks gives 40.
            if (!_isDragging && !_borderTopIsMouseLeftButtonDown)
            {
                _totalOffsetX = (TimeBarDate - SelectedTime).TotalMilliseconds / _timeSpeList[SpeIndex] * _itemWidth;
                _HisSourcesTotalOffsetX = _totalOffsetX;
            }
            UpdateSpeBlock();
            // Bars are created once per load; later time changes only move them, until the flag is
            // cleared by an empty collection.
            if (!_isLoadHisSources)
            {
                AddSpeHisSources();
            }

            // An empty source collection clears the bars and resets the load flag, so the next
            // non-empty time change draws them again.
            if (HistoryVideoSources.Count == 0)
            {
                if (_canvasVideoHistory != null)
                {
                    _isLoadHisSources = false;
                    _canvasVideoHistory.Children.Clear();
                }
            }

            // Runs after UpdateSpeBlock, so the bars and alerts use the offsets and pixel scale
            // set for this time.
            UpdateTimeShiftControls();
            UpdateMouseFollowBlockPos();
            _textBlockSelectedTime.Text = time.ToString(TimeFormat);
        }

        /// <summary>
        /// Registered without metadata, so the default is 0, matching the initial _speIndex.
        /// </summary>
        public static readonly DependencyProperty SpeIndexProperty = DependencyProperty.Register("SpeIndex", typeof(int), typeof(TimeBar));

        public int SpeIndex
        {
            get { return (int)GetValue(SpeIndexProperty); }
            set
            {
                // The value is stored before the range check, so the property can hold -1 or 5
                // while _speIndex is clamped to 0 or 4.
                SetValue(SpeIndexProperty, value);
                // Returns early when the clamped field already equals the value, so re-setting the
                // same index leaves SpeStr untouched.
                if (_speIndex == value)
                {
                    return;
                }
                if (value < 0)
                {
                    SpeStr = "间隔1小时";
                    _speIndex = 0;
                    return;
                }
                if (value > 4)
                {
                    SpeStr = "间隔1分钟";
                    _speIndex = 4;
                    return;
                }
                // Only in-range indices reach this point and reset the tick label format.
                SetSpeTimeFormat("HH:mm");
                switch (value)
                {
                    case 0:
                        SpeStr = "间隔1小时";
                        break;
                    case 1:
                        SpeStr = "间隔30分钟";
                        break;
                    case 2:
                        SpeStr = "间隔10分钟";
                        break;
                    case 3:
                        SpeStr = "间隔5分钟";
                        break;
                    case 4:
                        SpeStr = "间隔1分钟";
                        break;
                }
                _speIndex = value;
            }
        }

        /// <summary>
        /// 当改变时间，用于显示视频
        /// </summary>
        public static readonly RoutedEvent TimeChangedEvent =
            EventManager.RegisterRoutedEvent("TimeChanged", RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<DateTime>>), typeof(TimeBar));

        /// <summary>
        /// CLR wrapper for the routed event, which bubbles from this control after a drag or an
        /// alert click ends on a time different from the drag start.
        /// </summary>
        public event EventHandler<FunctionEventArgs<DateTime>> TimeChanged
        {
            add { AddHandler(TimeChangedEvent, value); }
            remove { RemoveHandler(TimeChangedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            // Detaches handlers from a previous template's border so re-templating does not leave
            // them attached twice.
            if (_borderTop != null)
            {
                _borderTop.MouseLeftButtonDown -= BorderTop_OnMouseLeftButtonDown;
                _borderTop.PreviewMouseLeftButtonUp -= BorderTop_OnPreviewMouseLeftButtonUp;
            }
            base.OnApplyTemplate();
            _borderTop = GetTemplateChild(ElementBorderTop) as Border;
            _textBlockMove = GetTemplateChild(ElementTextBlockMove) as TextBlock;
            _textBlockSelected = GetTemplateChild(ElementTextBlockSelected) as TextBlock;
            _textBlockSelectedTime = GetTemplateChild(TextBlockSelectedTime) as TextBlock; ;
            _canvasSpe = GetTemplateChild(ElementCanvasSpe) as Canvas;
            _canvasVideoHistory = GetTemplateChild(ElementCanvasVideoHistory) as Canvas;
            _canvasMessages = GetTemplateChild(ElementCanvasAlertMessage) as Canvas;
            // Throws before any handler is attached if one of the required parts is missing.
            CheckNull();
            _borderTop.MouseLeftButtonDown += BorderTop_OnMouseLeftButtonDown;
            _borderTop.PreviewMouseLeftButtonUp += BorderTop_OnPreviewMouseLeftButtonUp;
            // LockY restricts the drag to the X axis; the behavior moves the border through its
            // RenderTransform, which the drag handlers read as the offset.
            var behavior = new MouseDragElementBehaviorEx
            {
                LockY = true,
            };
            behavior.DragBegun += DragElementBehavior_OnDragBegun;
            behavior.Dragging += MouseDragElementBehavior_OnDragging;
            behavior.DragFinished += MouseDragElementBehavior_OnDragFinished;
            Interaction.GetBehaviors(_borderTop).Add(behavior);

            // Update must run after the parts are fetched, because it writes into _canvasSpe and
            // the history canvases.
            if (_isLoaded)
            {
                Update();
            }
            _textBlockSelected.Text = SelectedTime.ToString(TimeFormat);
        }

        public void Update(bool isShowSpeStr = true)
        {
            // Returns before the template is applied, when there is no tick canvas to fill.
            if (_canvasSpe == null) return;
            _speBlockList.Clear();
            _canvasSpe.Children.Clear();
            // Ticks are rebuilt from scratch because the width and count may have changed.
            _speCount = 25;
            var previousItemWidth = _itemWidth;
            _itemWidth = TimeBarWidth / _speCount;
            // Scales the committed offset to the new tick width and wraps it to one bar width.
            // Example: if the width changes from 1000 to 500, ticks go from 40 to 20 px and an
            // offset of 60 becomes 30. On the first call previousItemWidth is 0, the result is NaN, and the
            // next line resets it.
            _totalOffsetX = _itemWidth / previousItemWidth * _totalOffsetX % TimeBarWidth;
            if (Double.IsNaN(_totalOffsetX)) _totalOffsetX = 0;
            _HisSourcesTotalOffsetX = _totalOffsetX;
            var rest = (_totalOffsetX + _tempOffsetX) % _itemWidth;
            // Chooses which tick carries the rounded SelectedTime: with no positive residual
            // offset it is tick 12, the middle of 25, otherwise tick 11.
            var speSelectedIndex = (rest <= 0 || Double.IsNaN(rest)) ? _speCount / 2 : _speCount / 2 - 1;
            for (var i = 0; i < _speCount; i++)
            {
                // Tick times step by one interval from the rounded selected time; for example at
                // index 0 with SelectedTime 10:47, tick 12 is 10:00 and tick 0 is twelve hours
                // earlier.
                var spe = new SpeTextBlock
                {
                    Time = TimeConvert(SelectedTime).AddMilliseconds((i - speSelectedIndex) * _timeSpeList[_speIndex]),
                    TextAlignment = TextAlignment.Center,
                    FontSize = 10,
                    TimeFormat = "HH:mm",

                };
                _speBlockList.Add(spe);
                _canvasSpe.Children.Add(spe);
            }
            // Render-size changes pass false, so resizing does not flash the interval label and
            // keeps the current bar offset.
            if (isShowSpeStr)
            {
                ShowSpeStr = TimeBarWidth > 320;

                // SetIsShowSpeStr sleeps for five seconds, so it runs on its own thread to keep
                // the UI thread free.
                Thread thread = new Thread(new ThreadStart(SetIsShowSpeStr));



                thread.Start();
            }
            // Each tick is placed in its own slot and shifted right by half the free space so its
            // text is centered in the slot.
            for (var i = 0; i < _speCount; i++)
            {
                var spe = _speBlockList[i];
                spe.X = _itemWidth * i;
                spe.MoveX((_itemWidth - spe.Width) / 2);
            }
            // The pixel-per-second scale must be set before AddSpeHisSources, which positions bars
            // with it.
            SetSingleSecondWidth();
            UpdateSpeBlock();
            UpdateMouseFollowBlockPos();
            AddSpeHisSources(isShowSpeStr);
            UpdateTimeShiftControls();
        }
        /// <summary>
        /// 更新时间刻度
        /// </summary>
        public void UpdateSpeBlock()
        {
            // Any exception, for example when the tick list is still empty, is swallowed and the
            // ticks keep their previous state.
            try
            {
                // C# remainder keeps the sign of the offset, so rest lies strictly between minus
                // and plus one tick width; for example 50 px total with 40 px ticks gives 10.
                var rest = (_totalOffsetX + _tempOffsetX) % _itemWidth;
                var speSelectedIndex = rest <= 0 ? _speCount / 2 : _speCount / 2 - 1;
                Trace.WriteLine(string.Format("rest:{0} _totalOffsetX:{1} _tempOffsetX:{2} _itemWidth:{3}", rest, _totalOffsetX, _tempOffsetX, _itemWidth));
                for (var i = 0; i < _speCount; i++)
                {
                    var spe = _speBlockList[i];
                    // Every tick shifts by the same sub-tick remainder, so the row appears to
                    // scroll smoothly while the labels are renumbered.
                    spe.MoveX(rest + (_itemWidth - spe.Width) / 2);
                    _speBlockList[i].Time = TimeConvert(SelectedTime).AddMilliseconds((i - speSelectedIndex) * _timeSpeList[_speIndex]);
                }
                SetSingleSecondWidth();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 重置偏移并更新时间刻度
        /// </summary>
        public void UpdateInitSpeBlock()
        {
            // Clears both offsets, so rest is 0 and tick 12 carries the rounded selected time;
            // requires Update to have filled the tick list first, since this method has no catch.
            _totalOffsetX = 0;
            _tempOffsetX = 0;
            var rest = (_totalOffsetX + _tempOffsetX) % _itemWidth;
            var speSelectedIndex = rest <= 0 ? _speCount / 2 : _speCount / 2 - 1;

            Trace.WriteLine(string.Format("rest:{0} _totalOffsetX:{1} _tempOffsetX:{2} _itemWidth:{3}", rest, _totalOffsetX, _tempOffsetX, _itemWidth));
            for (var i = 0; i < _speCount; i++)
            {
                var spe = _speBlockList[i];
                spe.MoveX(rest + (_itemWidth - spe.Width) / 2);
                _speBlockList[i].Time = TimeConvert(SelectedTime).AddMilliseconds((i - speSelectedIndex) * _timeSpeList[_speIndex]);
            }
            SetSingleSecondWidth();
            _borderTopIsMouseLeftButtonDown = false;
        }

        public void ChangeSqe(int index)
        {
            try
            {
                // Rejects indices outside 0..4, so scrolling past the coarsest or finest interval
                // does nothing.
                if (index >= _timeSpeList.Count || index < 0)
                {
                    return;
                }
                // Holds IsOnMouseWheel true for the whole refresh so listeners can tell
                // scale-driven updates from time changes.
                IsOnMouseWheel = true;

                SpeIndex = index;
                // The offset is recomputed at the new scale; for example TimeBarDate 12:00,
                // SelectedTime 10:30, index 1 and 40 px ticks give 90 / 30 × 40 = 120.
                _totalOffsetX = (TimeBarDate - SelectedTime).TotalMilliseconds / _timeSpeList[SpeIndex] * _itemWidth;
                _HisSourcesTotalOffsetX = _totalOffsetX;
                Trace.WriteLine(string.Format("OnMouseWheel - _totalOffsetX:{0} _starTime:{1} SelectedTime:{2} (TimeBarDate - SelectedTime).TotalMilliseconds:{3}"
                                , _totalOffsetX, TimeBarDate, SelectedTime, (TimeBarDate - SelectedTime).TotalMilliseconds));
                UpdateSpeBlock();
                UpdateMouseFollowBlockPos();
                // Bars and alerts are redrawn, not just moved, because their widths depend on the
                // new pixels-per-second.
                AddSpeHisSources();
                AddAlertMessages();
                UpdateTimeShiftControls();

                // Shows the interval label right away and starts the thread that hides it again
                // after five seconds.
                ShowSpeStr = true;
                Thread thread = new Thread(new ThreadStart(SetIsShowSpeStr));
                thread.Start();


                IsOnMouseWheel = false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            // Wheel input is ignored while the left button is down, so the scale cannot change in
            // the middle of a drag.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }
            var index = SpeIndex;
            // A positive Delta raises the index toward shorter intervals; a negative one goes
            // toward 1 hour.
            index += e.Delta > 0 ? 1 : -1;
            ChangeSqe(index);
            // Marked handled even when ChangeSqe rejects the index, so the wheel never scrolls an
            // enclosing control.
            e.Handled = true;
        }

        /// <summary>
        /// 设置ShowSpeStr
        /// </summary>
        private void SetIsShowSpeStr()
        {
            // Runs on a worker thread, so the dependency property is set through the application
            // dispatcher on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowSpeStr = true;
            });
            // Each call starts its own thread; an earlier thread's reset can hide the label before
            // a later one's five seconds have passed.
            Thread.Sleep(5 * 1000);
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowSpeStr = false;
            });
        }

        /// <summary>
        /// 跟随鼠标更新Pos
        /// </summary>
        private void UpdateMouseFollowBlockPos()
        {
            try
            {
                // Skips positioning when the index is out of range, since _timeSpeList is indexed
                // below.
                if (SpeIndex >= 0 && _speIndex < _timeSpeList.Count)
                {
                    var mousePos = Mouse.GetPosition(this);

                    //先更新位置
                    var offsetMillSeconds = (mousePos.X - TimeBarWidth / 2) / _itemWidth * _timeSpeList[_speIndex];
                    // Before layout _itemWidth can be 0, which makes the division NaN or infinite;
                    // the follow text is then left unchanged.
                    if (double.IsNaN(offsetMillSeconds) || double.IsInfinity(offsetMillSeconds))
                    {
                        return;
                    }
                    // The pointer's distance from the bar's center converts to time; for example
                    // at 40 px ticks and index 0, a pointer 80 px right of center shows
                    // SelectedTime plus 2 hours.
                    var time = offsetMillSeconds < 0 ? (SelectedTime - TimeSpan.FromMilliseconds(-offsetMillSeconds)).ToString("yyyy-MM-dd HH:mm:ss") : (SelectedTime + TimeSpan.FromMilliseconds(offsetMillSeconds)).ToString("yyyy-MM-dd HH:mm:ss");
                    // Characters 11 to 18 of the "yyyy-MM-dd HH:mm:ss" string are the HH:mm:ss
                    // part.
                    _textBlockMove.Text = time.Substring(11, 8);
                    _textBlockMoveDate = time;



                    // Centers the text horizontally on the pointer, 12 px from the top.
                    _textBlockMove.Margin = new Thickness(mousePos.X - _textBlockMove.ActualWidth / 2, 12, 0, 0);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 添加测试数据
        /// </summary>
        private void AddTestData()
        {
            // Builds one 30-minute segment from midnight of the current day, in the seconds that
            // GetTotalSecond produces.
            var time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            var time2 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 30, 0);
            HistoryVideoSources.Add(new VideoStateItem { beginsecond = GetTotalSecond(time), endsecond = GetTotalSecond(time2) });
        }

        /// <summary>
        /// 添加历史视频状态条
        /// </summary>
        private void AddSpeHisSources(bool isShowSpeStr = true)
        {
            if (_canvasVideoHistory == null)
            {
                return;
            }
            // Rebuilds every bar: earlier bars are removed and each source item gets a new Border.
            _isResetHisSources = true;
            RealVideoSources.Clear();
            RealVideoSources.AddRange(HistoryVideoSources);
            _canvasVideoHistory.Children.Clear();
            _canvasVideoHistory.Width = TimeBarWidth;
            for (var i = 0; i < RealVideoSources.Count; i++)
            {
                var time1 = TicksToDate(RealVideoSources[i].beginsecond);
                var time2 = TicksToDate(RealVideoSources[i].endsecond);
                var selectedTime = SelectedTime;
                var selectedsecond = GetTotalSecond(selectedTime);
                // Base position is the bar center plus the time difference in pixels, minus the
                // committed offset; for example at 0.011 px/s, a segment starting 1800 s after
                // SelectedTime with no offset starts at 500 + 20 = 520 on a 1000 px bar.
                var posXfrom = TimeBarWidth / 2 + (RealVideoSources[i].beginsecond - selectedsecond) * _singleSecondWidth;
                posXfrom = posXfrom - _totalOffsetX;
                var begintime = RealVideoSources[i].beginsecond;
                var intervaltime = _singleSecondWidth;
                // Writes the duration back onto the item, which is the same object held in
                // HistoryVideoSources.
                RealVideoSources[i].totalsecond = RealVideoSources[i].endsecond - RealVideoSources[i].beginsecond;
                var posXto = posXfrom + RealVideoSources[i].totalsecond * _singleSecondWidth;


                var posXfromint = Convert.ToInt32(posXfrom / _itemWidth);
                var posXtoint = Convert.ToInt32(posXto / _itemWidth);

                // The base X is also stored in Tag, so later moves can add offsets to it without
                // recomputing from times.
                var border = new Border
                {
                    Width = RealVideoSources[i].totalsecond * _singleSecondWidth,
                    Height = _canvasVideoHistory.ActualHeight,
                    Margin = new Thickness(posXfrom, 0, 0, 0),
                    Tag = posXfrom
                };
                // The fill is looked up as a dynamic resource, so a theme change recolors existing
                // bars.
                border.SetResourceReference(Control.BackgroundProperty, "CloudPlayTimerBarForeground");
                _canvasVideoHistory.Children.Add(border);
            }

            //有时主控软件的显示时间慢，此时时间条画完了视频状态条，但是此时的视频状态条可能不是现在显示的，强制刷新会存在问题。
            _isLoadHisSources = true;

            // The new base positions already contain the committed offset, so the extra offset is
            // reset; on the resize path it keeps the value Update set.
            if (isShowSpeStr)
            {
                _HisSourcesTotalOffsetX = 0;
            }
        }



        /// <summary>
        /// 添加告警信息事件
        /// </summary>
        private void AddAlertMessages()
        {
            if (_canvasMessages == null)
            {
                return;
            }
            RealMessages.Clear();
            // Alerts are rebuilt from a snapshot of AlertMessages on each call, like the video
            // bars.
            RealMessages.AddRange(AlertMessages);
            _canvasMessages.Children.Clear();
            _canvasMessages.Width = TimeBarWidth;
            for (var i = 0; i < RealMessages.Count; i++)
            {
                var selectedTime = SelectedTime;
                var selectedsecond = GetTotalSecond(selectedTime);
                // Same positioning rule as the video bars, with startTime and endTime as seconds.
                var posXfrom = TimeBarWidth / 2 + (RealMessages[i].startTime - selectedsecond) * _singleSecondWidth;
                posXfrom = posXfrom - _totalOffsetX;
                long totaltime = RealMessages[i].endTime - RealMessages[i].startTime;
                var posXto = posXfrom + totaltime * _singleSecondWidth;
                var border = new Button
                {
                    Width = (posXto - posXfrom) < 1 ? 1 : (posXto - posXfrom),
                    Height = _canvasMessages.ActualHeight,
                    Margin = new Thickness(posXfrom, 0, 0, 0),
                    Tag = posXfrom,
                    Background = RealMessages[i].color,
                    ToolTip = RealMessages[i].tips,
                    BorderThickness = new Thickness(0, 0, 0, 0),
                    Cursor = Cursors.Hand,
                    DataContext = RealMessages[i],
                };
                // Binds Visibility to AlertMessageVisiblity on this control, so toggling that
                // property hides or shows all alert buttons at once.
                var binding = new Binding();
                binding.Source = this;
                binding.Mode = BindingMode.Default;
                binding.Path = new PropertyPath("AlertMessageVisiblity");
                border.SetBinding(Button.VisibilityProperty, binding);
                // The button's DataContext holds the alert item that AlertBlockClicked reads.
                border.Click += AlertBlockClicked;
                _canvasMessages.Children.Add(border);
            }
        }

        /// <summary>
        /// 更新视频交互条
        /// </summary>
        private void UpdateSpeHisSources()
        {
            // Bars move only during a drag or after a time change has occurred.
            if (_isDragging || _isSelectedTimeChanged)
            {
                var rest = (_HisSourcesTotalOffsetX + _tempOffsetX) % _itemWidth;
                var i = 1;
                foreach (var vi in _canvasVideoHistory.Children)
                {
                    var border = vi as Border;
                    Vector vect = VisualTreeHelper.GetOffset(border);
                    var position = new Point(vect.X, vect.Y);
                    var posXto = position.X < 0 ? position.X : position.X;
                    var posXfrom = Convert.ToDouble(border.Tag);
                    // New left margin is the stored base X plus the committed and live drag
                    // offsets, so bars follow the border while it is dragged.
                    border.Margin = new Thickness(posXfrom + _HisSourcesTotalOffsetX + _tempOffsetX, 0, 0, 0);
                    i++;
                }
            }
            _isResetHisSources = false;
        }

        /// <summary>
        /// 更新告警信息条
        /// </summary>
        private void UpdateAlertSources()
        {
            // Applies the same margin rule as the video bars to the alert buttons.
            if (_isDragging || _isSelectedTimeChanged)
            {
                foreach (var vi in _canvasMessages.Children)
                {
                    var button = vi as Button;
                    Vector vect = VisualTreeHelper.GetOffset(button);
                    var position = new Point(vect.X, vect.Y);
                    var posXto = position.X < 0 ? position.X : position.X;
                    var posXfrom = Convert.ToDouble(button.Tag);
                    button.Margin = new Thickness(posXfrom + _HisSourcesTotalOffsetX + _tempOffsetX, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// 更新视频交互条
        /// </summary>
        private void UpdateTimeShiftControls()
        {
            // Video bars are moved before alerts; both read the same offsets.
            UpdateSpeHisSources();
            UpdateAlertSources();
        }

        /// <summary>
        /// 当改变时间，用于后台监听线程显示视频
        /// </summary>
        public void UpdateSpeHisSourcesOnTime()
        {
            // Same repositioning as UpdateSpeHisSources, public for other callers; it touches UI
            // elements, so it must run on the UI thread.
            if (_isDragging || _isSelectedTimeChanged)
            {
                var rest = (_HisSourcesTotalOffsetX + _tempOffsetX) % _itemWidth;
                var i = 1;
                foreach (var vi in _canvasVideoHistory.Children)
                {
                    var border = vi as Border;
                    Vector vect = VisualTreeHelper.GetOffset(border);
                    var position = new Point(vect.X, vect.Y);
                    var posXto = position.X < 0 ? position.X : position.X;
                    var posXfrom = Convert.ToDouble(border.Tag);
                    border.Margin = new Thickness(posXfrom + _HisSourcesTotalOffsetX + _tempOffsetX, 0, 0, 0);
                    i++;
                }

            }
            _isResetHisSources = false;
        }

        public void AlertBlockClicked(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }
            var alert = button.DataContext as AlertMessageItem;
            // actualTime must match "yyyy-MM-dd HH:mm:ss:fff" with a colon before the
            // milliseconds, or ParseExact throws FormatException.
            SelectedTime = DateTime.ParseExact(alert.actualTime, "yyyy-MM-dd HH:mm:ss:fff", System.Globalization.CultureInfo.CurrentCulture);
            // Reuses the drag-finish path to commit offsets and raise TimeChanged when the new
            // time differs from the time captured at the last drag start.
            MouseDragElementBehavior_OnDragFinished(null, null);
        }

        private void MouseDragElementBehavior_OnDragging(object sender, MouseEventArgs e)
        {
            if (SpeIndex >= 0 && _speIndex < _timeSpeList.Count)
            {
                // The dragging flag is set before SelectedTime changes, so the change callback
                // keeps the drag offset instead of recomputing it.
                IsDragging = _isDragging = true;
                _tempOffsetX = _borderTop.RenderTransform.Value.OffsetX;
                var offsetMillSeconds = _tempOffsetX / _itemWidth * _timeSpeList[_speIndex];
                // Dragging right moves to an earlier time; for example +20 px at index 0 with 40
                // px ticks gives 30 minutes before the drag-start time.
                SelectedTime = _mouseDownTime - TimeSpan.FromMilliseconds(offsetMillSeconds);
                _borderTopIsMouseLeftButtonDown = false;
            }
        }

        private void MouseDragElementBehavior_OnDragFinished(object sender, MouseEventArgs e)
        {
            // Cleared first so later repositioning does not count the live drag offset twice once
            // it is committed.
            _tempOffsetX = 0;
            Trace.WriteLine(string.Format("MouseDragElementBehavior_OnDragFinished - _totalOffsetX:{0} _borderTop.RenderTransform.Value.OffsetX:{1} _totalOffsetX + _borderTop.RenderTransform.Value.OffsetX:{2} (_totalOffsetX + _borderTop.RenderTransform.Value.OffsetX) % TimeBarWidth:{3}"
                      , _totalOffsetX, _borderTop.RenderTransform.Value.OffsetX, _totalOffsetX + _borderTop.RenderTransform.Value.OffsetX, (_totalOffsetX + _borderTop.RenderTransform.Value.OffsetX) % TimeBarWidth));
            // Wrapping by the full width leaves the remainder modulo the tick width unchanged,
            // since the width is 25 ticks; for example 30 + 50 = 80.
            _totalOffsetX = (_totalOffsetX + _borderTop.RenderTransform.Value.OffsetX) % TimeBarWidth;
            // The bar offset accumulates without wrapping, because bars lie outside the tick
            // period.
            _HisSourcesTotalOffsetX = _HisSourcesTotalOffsetX + _borderTop.RenderTransform.Value.OffsetX;
            // Resets the border's translation so the next drag starts from zero.
            _borderTop.RenderTransform = new TranslateTransform();
            // TimeChanged is raised only when the drag ended on a different time than it started.
            if (_mouseDownTime != SelectedTime)
            {
                RaiseEvent(new FunctionEventArgs<DateTime>(TimeChangedEvent, this)
                {
                    Info = SelectedTime
                });
            }
            IsDragging = _isDragging = false;
            _borderTopIsMouseLeftButtonDown = false;
        }

        private void DragElementBehavior_OnDragBegun(object sender, MouseEventArgs e)
        {
            // Captures the time that the OnDragging offsets are measured from.
            _mouseDownTime = SelectedTime;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Passes false, so a resize neither flashes the interval label nor resets the bar
            // offset.
            Update(false);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Keeps the follow text under the pointer on every mouse move.
            UpdateMouseFollowBlockPos();
        }

        private void BorderTop_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks a press that may become a drag; drag, drag finish and UpdateInitSpeBlock clear
            // it.
            _borderTopIsMouseLeftButtonDown = true;
        }

        private void BorderTop_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void CheckNull()
        {
            // Checks the five parts that OnApplyTemplate and Update use directly;
            // _textBlockSelectedTime and _canvasMessages are not checked.
            if (_borderTop == null || _textBlockMove == null || _textBlockSelected == null || _canvasSpe == null || _canvasVideoHistory == null)
            {
                throw new Exception();
            }
        }

        private void SetSpeTimeFormat(string format)
        {
            // Applies to the current ticks only; Update sets the same format on new ticks.
            foreach (var item in _speBlockList)
            {
                item.TimeFormat = format;
            }
        }

        public long GetTotalSecond(DateTime time)
        {

            var dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); //由于世界各个时区不同，所以先进行世界标转换
            // The epoch is treated as UTC and converted to local time, so a local time yields Unix
            // seconds; the cast truncates fractional seconds.
            return (long)(time - dateTimeStart).TotalSeconds;
        }

        private DateTime TimeConvert(DateTime time)
        {
            // Rounds down to the start of the current interval, for example 10:47 becomes 10:30 at
            // index 1 and 10:45 at index 3; other indices return the time unchanged.
            switch (_speIndex)
            {
                case 0:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
                case 1:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, (time.Minute / 30) * 30, 0);
                case 2:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, (time.Minute / 10) * 10, 0);
                case 3:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, (time.Minute / 5) * 5, 0);
                case 4:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
                default:
                    return time;
            }
        }

        //clientdata（long类型，精度为秒，前端框架默认采用UTC时间，28800秒为东8区时间）

        public static DateTime TicksToDate(long seconds)
        {
            // The epoch text is parsed with the current culture, and the fixed 8 hours match
            // GetTotalSecond only when the local zone is UTC+8.
            DateTime dt = System.DateTime.Parse("1970-01-01 00:00:00").AddSeconds(seconds);
            dt = dt.AddHours(8);
            return dt;
        }

        private void SetSingleSecondWidth()
        {
            // Needs at least two ticks; the interval between tick times sets pixels per second,
            // for example 40 px / 600 s ≈ 0.067 at index 2.
            var firstTickTime = _speBlockList[0].Time;
            var secondTickTime = _speBlockList[1].Time;
            // If the second tick is not later than the first, the previous scale is kept to avoid
            // dividing by zero.
            if (secondTickTime > firstTickTime)
            {
                var firstTickSecond = GetTotalSecond(firstTickTime);
                var secondTickSecond = GetTotalSecond(secondTickTime);
                _singleSecondWidth = _itemWidth / (secondTickSecond - firstTickSecond);
            }
        }

        private DateTime TimeConvertToCurrentDay(DateTime dt)
        {
            DateTime dayStart, dayEnd, nextDayStart;


            // Round-trips SelectedTime through the long date text to drop the time of day, leaving
            // midnight of that day.
            dayStart = Convert.ToDateTime(SelectedTime.ToString("D"));
            nextDayStart = SelectedTime;
            nextDayStart = nextDayStart.AddDays(1);
            nextDayStart = Convert.ToDateTime(nextDayStart.ToString("D"));
            // The day ends one second before the next midnight.
            dayEnd = nextDayStart.AddSeconds(-1);
            // Moves a time at most one day toward SelectedTime's day, for example 23:00 on the day
            // before becomes 23:00 on that day.
            if (dt < dayStart)
            {
                dt = dt.AddHours(24);
            }
            else if (dt > dayEnd)
            {
                dt = dt.AddHours(-24);
            }


            return dt;
        }
    }
}
