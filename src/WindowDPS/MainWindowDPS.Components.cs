/*
 * Builds the window's whole control tree in code instead of markup. InitializeComponent creates
 * every control, hooks it to handler methods kept in the other parts of this partial class, and
 * nests canvases so that AllCanvas ends up as the window's Content. The fields keep the controls
 * that those handlers need to reach later. Small helpers give the numeric boxes, buttons and chart
 * menus the same wiring each time. SeniorCanvas and ManualCanvas start hidden, and the page and
 * mode handlers switch them later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO.Ports;
using System.Windows.Threading;
using Microsoft.Win32;
using InteractiveDataDisplay.WPF;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Util;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
#pragma warning disable CS0612 // Type or member is obsolete

namespace BravoNia.WindowDPS
{
    /// <summary>
    /// MainWindowDPS.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindowDPS : System.Windows.Window
    {
        // Controls that InitializeComponent builds (the window has no XAML).
        internal Canvas AllCanvas, FeaturesCanvas, CommunicationCanvas, BasicCanvas, LinesCanvas, VoltageCanvas,
            VoltmeterCanvas, CurrentCanvas, CurrenterCanvas, LightCanvas, SeniorCanvas, TestSelectCanvas,
            CycleCanvas, TestStartCanvas, TestStopCanvas, AutomaticCanvas, ManualCanvas, LinesCanvas1,
            VoltageScanCanvas, VoltageScanCanvasAdd, CurrentScanCanvas, CurrentScanCanvasAdd, OutMsgCanvas;
        /// <summary>
        /// Some of these borders wrap a button through Child, as OnlineBorder does; others, such as
        /// the lamps, have no child.
        /// </summary>
        internal Border Border_Title, NotOnlineLamp, ButtonLamp, OnlineBorder, quickLamp, TestBorder,
            AutomaticStartBorder, TestStartPauseBorder, CarryOnBorder, TestEndBorder1, TestSingleBorder,
            TestEndBorder2, SaveToLocalBorder, VoltageScanBorder, VoltageScanningLamp, VoltageScanRunBorder,
            VoltageScanStopBorder, CurrentScanBorder, CurrentScanningLamp, ElectricCurrentRunBorder,
            ElectricCurrentStopBorder, ConstantCurrentLamp, ConstantVoltageLamp, NormalLamp, OverVoltageLamp,
            OverCurrentLamp, OverTempLamp, OpenBorder;
        /// <summary>
        /// Only buttons that other code must reach get a field; the quick-data and scan step
        /// buttons are made inline and can be reached only through their Click handlers.
        /// </summary>
        internal Button SelectButton, AboutUsButton, Buton, utUsButton, SmallButton, BigButton, BasicButton,
            SeniorButton, SlaveAddressAdd, SlaveAddressReduce, OnlineButton, VoltageSetAdd, VoltageSetReduce,
            CurrentSetAdd, CurrentSetReduce, CycleTimesAdd, CycleTimesReduce, TestStartAdd, TestStartReduce,
            TestStopAdd, TestStopReduce, TestStartRunButton, TestStartPauseButton, CarryOnbutton,
            TestEndButton1, TestSingleButton, TestEndButton2, SaveToLocal, OpenButton;
        internal Label TitleName, NotOnlineText, lockText, VolatgeMaxLable, CurrentMaxLable;
        /// <summary>
        /// The baud list runs from 9600 to 115200, and SelectedIndex 4 selects 115200 at start.
        /// </summary>
        internal ComboBox portNamesCombobox, baudRateCombobox;
        internal TextBox SlaveAddress, PatternText, ProductNameText, FirmVersionNumberText, VoltageMaxText,
            VoltageSetText, CurrentMaxText, CurrentSetText, CycleTimesText, TestStartText, TestStopText,
            ManualText, NowCycleText, NowStepsText, VScanOutCurrentText, VScanStartVoltageText,
            VScanStopVoltageText, VScanProgressVoltageText, VScanDelayText, CScanOutVoltageText,
            CScanStartCurrentText, CScanStopCurrentText, CScanProgressCurrentText, CScanDelayText, inVoltage,
            outVoltage, outCurrent, outPower;
        /// <summary>
        /// Each Chart's content is a Grid (lines or lines1) that stacks two LineGraph series over
        /// the same plot area.
        /// </summary>
        internal Chart OutVoltageCurrentLine, OutVoltageCurrentLine1;
        internal Grid lines, lines1;
        internal LineGraph chartVLine, chartALine, chartVLine1, chartALine1;
        internal Popup LinesPopup, LinesPopup1;
        /// <summary>
        /// Each transform is the RenderTransform of the canvas that holds the matching ellipse, so
        /// changing its Angle turns that pointer.
        /// </summary>
        internal RotateTransform VoltmeterAngle, CurrenterAngle;
        internal Ellipse VoltageEllipse, CurrentEllipse;
        internal Slider BrightSlider;
        internal RadioButton AutomaticButton, ManualButton;
        /// <summary>
        /// AutoGenerateColumns is false, so the grid shows only the four bound columns: Voltage,
        /// Current, Delayed and State of each row item.
        /// </summary>
        internal DataGrid TestDataGrid;
        internal DataGridTextColumn DataGridTextColumn0, DataGridTextColumn1, DataGridTextColumn2,
            DataGridTextColumn3;
        internal CheckBox AcquisitionCheckBox;
        internal TextBox MaximumVoltageText, MaximumCurrentText, VScanTimeText, CScanTimeText, RateVoltageDownText,
            RateCurrentDownText, TimeVoltageDownText, TimeCurrentDownText, ConstantFrequencyText, ConstantPressureText,
            ConstantResistanceVText, ConstantResistanceIText, ConstantPVPowerText, ConstantPVRateText,
            TestConfirmVoltageDownText, TestConfirmCurrentDownText, TestConfirmVDowmTimeText, TestConfirmIDownTimeText,
            TestConfirmVoltageSourceText, TestConfirmIPresetText, TestConfirmVsourceStopText,
            TestConfirmIsourceStopText, TestConstantPowerLabelText, TestConstantPowerRateLabelText,
            TestAutoConstantPowerPVText, TestAutoConstantPowerRateText, TestManualConstantPowerPVText,
            TestManualConstantPowerRateText, TestVoltageScanStartText, TestVoltageScanStopText,
            TestVoltageScanProgressText, TestVScanMaxCurrentText, TestVScanTimeText,
            TestCurrentScanDefaultVoltageText, TestCurrentScanStartText, TestCurrentScanStopText,
            TestCScanStopTimeText, TestCScanTimeText;

        /// <summary>
        /// Window events are hooked first and AllCanvas becomes Content; the last call attaches the
        /// top-level canvases, and their order sets which one is drawn on top.
        /// </summary>
        private void InitializeComponent()
        {
            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += OnCloseIng;

            AllCanvas = new Canvas();
            AllCanvas.MouseLeftButtonDown += ClosePopup_click;
            Content = AllCanvas;

            // Title bar
            Canvas titleCanvas = new Canvas();
            titleCanvas.MouseDown += Border_Title_MouseDown;
            titleCanvas.MouseLeftButtonDown += Border_MouseDown;
            Border_Title = new Border();
            SelectButton = CreateButton(Select_Click);
            AboutUsButton = CreateButton(OpenAboutWindow_Click);
            Buton = CreateButton(SoftWindow_Click);
            utUsButton = CreateButton(OpenLanguageWindow_Click);
            SmallButton = CreateButton(Small_Click);
            BigButton = CreateButton(Big_Click);
            Button exitButton = CreateButton(Exit_Click);
            TitleName = new Label();
            AddChildren(titleCanvas, Border_Title, SelectButton, AboutUsButton, Buton, utUsButton, SmallButton, BigButton, exitButton, TitleName);

            // Page selection
            FeaturesCanvas = new Canvas();
            BasicButton = CreateButton(BasicButton_Click);
            SeniorButton = CreateButton(SeniorButton_Click);
            AddChildren(FeaturesCanvas, BasicButton, SeniorButton);

            // Communication
            CommunicationCanvas = new Canvas();
            portNamesCombobox = new ComboBox();
            baudRateCombobox = new ComboBox { ItemsSource = new[] { "9600", "19200", "38400", "57600", "115200" }, SelectedIndex = 4 };
            SlaveAddress = CreateNumberText(Enter_Down, SlaveAddress_LostFocus);
            SlaveAddressAdd = CreateButton(SlaveAddressAdd_Click);
            SlaveAddressReduce = CreateButton(SlaveAddressReduce_Click);
            PatternText = new TextBox();
            ProductNameText = new TextBox();
            FirmVersionNumberText = new TextBox();
            NotOnlineText = new Label();
            NotOnlineLamp = new Border();
            lockText = new Label();
            ButtonLamp = new Border();
            OnlineButton = CreateButton(OnlineButton_Click);
            OnlineBorder = new Border { Child = OnlineButton };
            AddChildren(CommunicationCanvas, portNamesCombobox, baudRateCombobox, SlaveAddress, SlaveAddressAdd, SlaveAddressReduce,
                PatternText, ProductNameText, FirmVersionNumberText, NotOnlineText, NotOnlineLamp, lockText, ButtonLamp, OnlineBorder);

            // Basic page
            BasicCanvas = new Canvas();

            // The charts have the sizes that their screenshots (OutPrintScreen_Click, OutPrintScreen1_Click) use
            LinesCanvas = new Canvas { Width = 510, Height = 278 };
            LinesCanvas.MouseRightButtonDown += OpenMenu_Click;
            LinesCanvas.MouseLeave += ClosePopup_click;
            OutVoltageCurrentLine = new Chart { Width = 510, Height = 278 };
            lines = new Grid();
            chartVLine = new LineGraph();
            chartALine = new LineGraph();
            AddChildren(lines, chartVLine, chartALine);
            OutVoltageCurrentLine.Content = lines;
            LinesPopup = new Popup();
            LinesPopup.MouseLeave += LeavePopup_Mouse;
            LinesPopup.Child = CreateCurveMenu(OutPrintScreen_Click);
            AcquisitionCheckBox = new CheckBox();
            AddChildren(LinesCanvas, OutVoltageCurrentLine, LinesPopup, AcquisitionCheckBox);

            VoltageCanvas = new Canvas();
            VoltageCanvas.MouseWheel += VoltageCanvas_Wheel;
            VolatgeMaxLable = new Label();
            VoltageMaxText = CreateNumberText(VoltageMax_Down, VoltageMax_LostFocus);
            VoltmeterAngle = new RotateTransform();
            VoltageEllipse = new Ellipse();
            Canvas voltmeterPointer = new Canvas { RenderTransform = VoltmeterAngle };
            voltmeterPointer.Children.Add(VoltageEllipse);
            VoltageSetText = CreateNumberText(VoltageSet_Down, VoltageSetTexts_LostFocus);
            VoltageSetText.PreviewMouseDown += VoltageSetText_Select;
            VoltageSetAdd = CreateButton(VoltageSetAdd_Click);
            VoltageSetReduce = CreateButton(VoltageSetReduce_Click);
            VoltmeterCanvas = new Canvas();
            MaximumVoltageText = new TextBox();
            AddChildren(VoltageCanvas, VolatgeMaxLable, VoltageMaxText, voltmeterPointer, VoltageSetText, VoltageSetAdd, VoltageSetReduce, VoltmeterCanvas, MaximumVoltageText);

            CurrentCanvas = new Canvas();
            CurrentCanvas.MouseWheel += CurrentCanvas_Wheel;
            CurrenterCanvas = new Canvas();
            CurrentMaxLable = new Label();
            CurrentMaxText = CreateNumberText(CurrentMax_Down, CurrentMax_LostFocus);
            CurrenterAngle = new RotateTransform();
            CurrentEllipse = new Ellipse();
            Canvas currenterPointer = new Canvas { RenderTransform = CurrenterAngle };
            currenterPointer.Children.Add(CurrentEllipse);
            CurrentSetText = CreateNumberText(CurrentSet_Down, CurrentSet_LostFocus);
            CurrentSetText.PreviewMouseDown += CurrentSetText_Select;
            CurrentSetAdd = CreateButton(CurrentSetAdd_Click);
            CurrentSetReduce = CreateButton(CurrentSetReduce_Click);
            MaximumCurrentText = new TextBox();
            AddChildren(CurrentCanvas, CurrenterCanvas, CurrentMaxLable, CurrentMaxText, currenterPointer, CurrentSetText, CurrentSetAdd, CurrentSetReduce, MaximumCurrentText);

            quickLamp = new Border();
            AddChildren(BasicCanvas, LinesCanvas, VoltageCanvas, CurrentCanvas, quickLamp);
            RoutedEventHandler[] quickDataHandlers =
            {
                QuickData0_Click, QuickData1_Click, QuickData2_Click, QuickData3_Click, QuickData4_Click,
                QuickData5_Click, QuickData6_Click, QuickData7_Click, QuickData8_Click, QuickData9_Click
            };
            foreach (RoutedEventHandler handler in quickDataHandlers)
            {
                BasicCanvas.Children.Add(CreateButton(handler));
            }

            LightCanvas = new Canvas();
            BrightSlider = new Slider();
            BrightSlider.MouseLeftButtonUp += BrightSlider_Change;
            LightCanvas.Children.Add(BrightSlider);
            BasicCanvas.Children.Add(LightCanvas);

            // Senior page: hidden at start, as BasicButton_Click leaves it
            SeniorCanvas = new Canvas { Visibility = Visibility.Hidden };

            TestSelectCanvas = new Canvas();
            TestBorder = new Border();
            AutomaticButton = new RadioButton();
            AutomaticButton.Checked += AutomaticButton_Checked;
            ManualButton = new RadioButton();
            ManualButton.Checked += ManualButton_Checked;
            RateVoltageDownText = new TextBox();
            RateCurrentDownText = new TextBox();
            TimeVoltageDownText = new TextBox();
            TimeCurrentDownText = new TextBox();
            ConstantFrequencyText = new TextBox();
            ConstantPressureText = new TextBox();
            ConstantResistanceVText = new TextBox();
            ConstantResistanceIText = new TextBox();
            ConstantPVPowerText = new TextBox();
            ConstantPVRateText = new TextBox();
            TestConfirmVoltageDownText = new TextBox();
            TestConfirmCurrentDownText = new TextBox();
            TestConfirmVDowmTimeText = new TextBox();
            TestConfirmIDownTimeText = new TextBox();
            TestConfirmVoltageSourceText = new TextBox();
            TestConfirmIPresetText = new TextBox();
            TestConfirmVsourceStopText = new TextBox();
            TestConfirmIsourceStopText = new TextBox();
            TestConstantPowerLabelText = new TextBox();
            TestConstantPowerRateLabelText = new TextBox();
            AddChildren(TestSelectCanvas, TestBorder, AutomaticButton, ManualButton,
                RateVoltageDownText, RateCurrentDownText, TimeVoltageDownText, TimeCurrentDownText, ConstantFrequencyText,
                ConstantPressureText, ConstantResistanceVText, ConstantResistanceIText, ConstantPVPowerText, ConstantPVRateText,
                TestConfirmVoltageDownText, TestConfirmCurrentDownText, TestConfirmVDowmTimeText, TestConfirmIDownTimeText,
                TestConfirmVoltageSourceText, TestConfirmIPresetText, TestConfirmVsourceStopText, TestConfirmIsourceStopText,
                TestConstantPowerLabelText, TestConstantPowerRateLabelText);

            CycleCanvas = new Canvas();
            CycleTimesText = CreateNumberText(CycleTimes_Down, CycleTimes_LostFocus);
            CycleTimesAdd = CreateButton(CycleTimesAdd_Click);
            CycleTimesReduce = CreateButton(CycleTimesReduce_Click);
            AddChildren(CycleCanvas, CycleTimesText, CycleTimesAdd, CycleTimesReduce);

            TestStartCanvas = new Canvas();
            TestStartText = CreateNumberText(TestStart_Down, TestStart_LostFocus);
            TestStartAdd = CreateButton(TestStartAdd_Click);
            TestStartReduce = CreateButton(TestStartReduce_Click);
            AddChildren(TestStartCanvas, TestStartText, TestStartAdd, TestStartReduce);

            TestStopCanvas = new Canvas();
            TestStopText = CreateNumberText(TestStop_Down, TestStop_LostFocus);
            TestStopAdd = CreateButton(TestStopAdd_Click);
            TestStopReduce = CreateButton(TestStopReduce_Click);
            AddChildren(TestStopCanvas, TestStopText, TestStopAdd, TestStopReduce);

            AutomaticCanvas = new Canvas();
            TestStartRunButton = CreateButton(TestStartRunButton_Click);
            AutomaticStartBorder = new Border { Child = TestStartRunButton };
            TestStartPauseButton = CreateButton(TestStartPauseButton_Click);
            TestStartPauseBorder = new Border { Child = TestStartPauseButton };
            CarryOnbutton = CreateButton(CarryOnbutton_Click);
            CarryOnBorder = new Border { Child = CarryOnbutton };
            TestEndButton1 = CreateButton(TestEndButton1_Click);
            TestEndBorder1 = new Border { Child = TestEndButton1 };
            TestAutoConstantPowerPVText = new TextBox();
            TestAutoConstantPowerRateText = new TextBox();
            AddChildren(AutomaticCanvas, AutomaticStartBorder, TestStartPauseBorder, CarryOnBorder, TestEndBorder1,
                TestAutoConstantPowerPVText, TestAutoConstantPowerRateText);

            ManualText = new TextBox();

            // Hidden at start: automatic mode, as AutomaticButton_Checked leaves it
            ManualCanvas = new Canvas { Visibility = Visibility.Hidden };
            TestSingleButton = CreateButton(TestSingleButton_Click);
            TestSingleBorder = new Border { Child = TestSingleButton };
            TestEndButton2 = CreateButton(TestEndButton2_Click);
            TestEndBorder2 = new Border { Child = TestEndButton2 };
            TestManualConstantPowerPVText = new TextBox();
            TestManualConstantPowerRateText = new TextBox();
            AddChildren(ManualCanvas, TestSingleBorder, TestEndBorder2, TestManualConstantPowerPVText, TestManualConstantPowerRateText);

            NowCycleText = new TextBox();
            NowStepsText = new TextBox();
            SaveToLocal = CreateButton(SaveLocal_Click);
            SaveToLocalBorder = new Border { Child = SaveToLocal };

            LinesCanvas1 = new Canvas { Width = 285, Height = 280 };
            LinesCanvas1.MouseRightButtonDown += OpenMenu1_Click;
            LinesCanvas1.MouseLeave += ClosePopup1_click;
            OutVoltageCurrentLine1 = new Chart { Width = 285, Height = 280 };
            lines1 = new Grid();
            chartVLine1 = new LineGraph();
            chartALine1 = new LineGraph();
            AddChildren(lines1, chartVLine1, chartALine1);
            OutVoltageCurrentLine1.Content = lines1;
            LinesPopup1 = new Popup();
            LinesPopup1.MouseLeave += LeavePopup_Mouse1;
            LinesPopup1.Child = CreateCurveMenu(OutPrintScreen1_Click);
            AddChildren(LinesCanvas1, OutVoltageCurrentLine1, LinesPopup1);

            TestDataGrid = new DataGrid();
            TestDataGrid.CellEditEnding += CellEditEnding;
            TestDataGrid.PreviewTextInput += Input_PreviewTextInput;
            TestDataGrid.BeginningEdit += CellEditStarting;
            TestDataGrid.AutoGenerateColumns = false;
            DataGridTextColumn0 = new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Voltage") };
            DataGridTextColumn1 = new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Current") };
            DataGridTextColumn2 = new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Delayed") };
            DataGridTextColumn3 = new DataGridTextColumn { Binding = new System.Windows.Data.Binding("State") };
            TestDataGrid.Columns.Add(DataGridTextColumn0);
            TestDataGrid.Columns.Add(DataGridTextColumn1);
            TestDataGrid.Columns.Add(DataGridTextColumn2);
            TestDataGrid.Columns.Add(DataGridTextColumn3);

            // Voltage scan
            VoltageScanCanvas = new Canvas();
            VoltageScanBorder = new Border();
            VoltageScanCanvasAdd = new Canvas();
            VScanOutCurrentText = CreateNumberText(Enter_Down, VScanOutCurrent_LostFocus);
            VScanStartVoltageText = CreateNumberText(Enter_Down, VScanStartVoltage_LostFocus);
            VScanStopVoltageText = CreateNumberText(Enter_Down, VScanStopVoltage_LostFocus);
            VScanProgressVoltageText = CreateNumberText(Enter_Down, VScanProgressVoltage_LostFocus);
            VScanDelayText = CreateNumberText(Enter_Down, VScanDelay_LostFocus);
            VScanTimeText = new TextBox();
            AddChildren(VoltageScanCanvasAdd, VScanTimeText,
                VScanOutCurrentText, CreateButton(VScanOutCurrentAdd_Click), CreateButton(VScanOutCurrentReduce_Click),
                VScanStartVoltageText, CreateButton(VScanStartVoltageAdd_Click), CreateButton(VScanStartVoltageReduce_Click),
                VScanStopVoltageText, CreateButton(VScanStopVoltageAdd_Click), CreateButton(VScanStopVoltageReduce_Click),
                VScanProgressVoltageText, CreateButton(VScanProgressVoltageAdd_Click), CreateButton(VScanProgressVoltageReduce_Click),
                VScanDelayText, CreateButton(VScanDelayAdd_Click), CreateButton(VScanDelayReduce_Click));
            VoltageScanningLamp = new Border();
            VoltageScanRunBorder = new Border { Child = CreateButton(VoltageScanningRun_Click) };
            VoltageScanStopBorder = new Border { Child = CreateButton(VoltageScanningStop_Click) };
            TestVoltageScanStartText = new TextBox();
            TestVoltageScanStopText = new TextBox();
            TestVoltageScanProgressText = new TextBox();
            TestVScanMaxCurrentText = new TextBox();
            TestVScanTimeText = new TextBox();
            AddChildren(VoltageScanCanvas, VoltageScanBorder, VoltageScanCanvasAdd, VoltageScanningLamp, VoltageScanRunBorder, VoltageScanStopBorder,
                TestVoltageScanStartText, TestVoltageScanStopText, TestVoltageScanProgressText, TestVScanMaxCurrentText, TestVScanTimeText);

            // Current scan
            CurrentScanCanvas = new Canvas();
            CurrentScanBorder = new Border();
            CurrentScanCanvasAdd = new Canvas();
            CScanOutVoltageText = CreateNumberText(Enter_Down, CScanOutVoltage_LostFocus);
            CScanStartCurrentText = CreateNumberText(Enter_Down, CScanStartCurrent_LostFocus);
            CScanStopCurrentText = CreateNumberText(Enter_Down, CScanStopCurrent_LostFocus);
            CScanProgressCurrentText = CreateNumberText(Enter_Down, CScanProgressCurrent_LostFocus);
            CScanDelayText = CreateNumberText(Enter_Down, CScanDelay_LostFocus);
            CScanTimeText = new TextBox();
            AddChildren(CurrentScanCanvasAdd, CScanTimeText,
                CScanOutVoltageText, CreateButton(CScanOutVoltageAdd_Click), CreateButton(CScanOutVoltageReduce_Click),
                CScanStartCurrentText, CreateButton(CScanStartCurrentAdd_Click), CreateButton(CScanStartCurrentReduce_Click),
                CScanStopCurrentText, CreateButton(CScanStopCurrentAdd_Click), CreateButton(CScanStopCurrentReduce_Click),
                CScanProgressCurrentText, CreateButton(CScanProgressCurrentAdd_Click), CreateButton(CScanProgressCurrentReduce_Click),
                CScanDelayText, CreateButton(CScanDelayAdd_Click), CreateButton(CScanDelayReduce_Click));
            CurrentScanningLamp = new Border();
            ElectricCurrentRunBorder = new Border { Child = CreateButton(ElectricCurrentRun_Click) };
            ElectricCurrentStopBorder = new Border { Child = CreateButton(ElectricCurrentStop_Click) };
            TestCurrentScanDefaultVoltageText = new TextBox();
            TestCurrentScanStartText = new TextBox();
            TestCurrentScanStopText = new TextBox();
            TestCScanStopTimeText = new TextBox();
            TestCScanTimeText = new TextBox();
            AddChildren(CurrentScanCanvas, CurrentScanBorder, CurrentScanCanvasAdd, CurrentScanningLamp, ElectricCurrentRunBorder, ElectricCurrentStopBorder,
                TestCurrentScanDefaultVoltageText, TestCurrentScanStartText, TestCurrentScanStopText, TestCScanStopTimeText, TestCScanTimeText);

            AddChildren(SeniorCanvas, TestSelectCanvas, CycleCanvas, TestStartCanvas, TestStopCanvas, AutomaticCanvas, ManualText, ManualCanvas,
                NowCycleText, NowStepsText, SaveToLocalBorder, LinesCanvas1, TestDataGrid, VoltageScanCanvas, CurrentScanCanvas);

            // Output readings
            OutMsgCanvas = new Canvas();
            inVoltage = new TextBox();
            outVoltage = new TextBox();
            outCurrent = new TextBox();
            outPower = new TextBox();
            ConstantCurrentLamp = new Border();
            ConstantVoltageLamp = new Border();
            NormalLamp = new Border();
            OverVoltageLamp = new Border();
            OverCurrentLamp = new Border();
            OverTempLamp = new Border();
            OpenButton = CreateButton(OpenButton_Click);
            OpenBorder = new Border { Child = OpenButton };
            AddChildren(OutMsgCanvas, inVoltage, outVoltage, outCurrent, outPower, ConstantCurrentLamp, ConstantVoltageLamp,
                NormalLamp, OverVoltageLamp, OverCurrentLamp, OverTempLamp, OpenBorder);

            AddChildren(AllCanvas, titleCanvas, FeaturesCanvas, CommunicationCanvas, BasicCanvas, SeniorCanvas, OutMsgCanvas);
        }

        /// <summary>
        /// Every numeric box shares the Input_PreviewTextInput filter, which sees typed text before
        /// it reaches the box; the caller picks the key and lost-focus handlers, and several boxes
        /// share Enter_Down.
        /// </summary>
        private TextBox CreateNumberText(KeyEventHandler keyDown, RoutedEventHandler lostFocus)
        {
            TextBox text = new TextBox();
            text.KeyDown += keyDown;
            text.PreviewTextInput += Input_PreviewTextInput;
            text.LostFocus += lostFocus;
            return text;
        }

        /// <summary>
        /// Only the Click handler is attached here; content, size and position are not set.
        /// </summary>
        private static Button CreateButton(RoutedEventHandler click)
        {
            Button button = new Button();
            button.Click += click;
            return button;
        }

        /// <summary>
        /// This is called once for each chart so that each popup gets its own panel, because an
        /// element can have only one parent; the clearing and Excel handlers are shared, and only
        /// the screenshot handler differs.
        /// </summary>
        private StackPanel CreateCurveMenu(RoutedEventHandler printScreen)
        {
            MenuItem cleaningItem = new MenuItem();
            cleaningItem.Click += CleaningCurve_Click;
            MenuItem printScreenItem = new MenuItem();
            printScreenItem.Click += printScreen;
            MenuItem excelItem = new MenuItem();
            excelItem.Click += OutExcel_Click;
            StackPanel menu = new StackPanel();
            AddChildren(menu, cleaningItem, printScreenItem, excelItem);
            return menu;
        }

        /// <summary>
        /// Children are added in argument order, and that order decides which overlapping elements
        /// are drawn above others.
        /// </summary>
        private static void AddChildren(Panel parent, params UIElement[] children)
        {
            foreach (UIElement child in children)
            {
                parent.Children.Add(child);
            }
        }
    }
}
