using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using InteractiveDataDisplay.WPF;
using BravoNia.Model;
using BravoNia.WindowDPS;

namespace BravoNia.Window
{
    /// <summary>
    /// The part of MainWindow that a MainWindow.xaml would generate (there is none): the named controls and
    /// InitializeComponent, which builds the tree in code and hands every element to the
    /// Connect (MainWindow.g.cs) with its id, so Connect assigns the fields and wires the handlers.
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        internal Canvas AllCanvas, FeaturesCanvas, SinglePortCanvas, CommunicationCanvas, WifiCanvas, BasicCanvas,
            LinesCanvas, VoltageCanvas, VoltmeterCanvas, CurrentCanvas, CurrenterCanvas, BasicFunctionToolCanvas,
            CheckPasswordCanvas, CheckCanvas, TimeCanvas, LightCanvas, SeniorCanvas, TestSelectCanvas, CycleCanvas,
            TestStartCanvas, TestStopCanvas, AutomaticCanvas, ManualCanvas, LinesCanvas1, VoltageScanCanvas,
            VoltageScanCanvasAdd, CurrentScanCanvas, CurrentScanCanvasAdd, OutMsgCanvas, MultiplePortCanvas,
            MultScrollViewerCanvas, MultScrolCanvas, CustomSetCanvas, QuickSetCanvas, MultiQuickCanvas;
        internal Border Border_Title, ButtonLamp, OnlineBorder, WifiButtonLamp, WifiConnectBorder,
            WifiwifiConnectBorder, BatteryLamp, quickLamp, CheckLamp, timeLamp, TestBorder, AutomaticStartBorder,
            TestStartPauseBorder, CarryOnBorder, TestEndBorder1, TestSingleBorder, TestEndBorder2, SaveToLocalBorder,
            VoltageScanBorder, VoltageScanningLamp, VoltageScanRunBorder, VoltageScanStopBorder, CurrentScanBorder,
            CurrentScanningLamp, ElectricCurrentRunBorder, ElectricCurrentStopBorder, ConstantCurrentLamp,
            ConstantVoltageLamp, NormalLamp, OverVoltageLamp, OverCurrentLamp, OverTempLamp, OpenBorder, SearchBorder,
            MultipleOnlineBorder, MultipleOpenBorder, MultipleCloseBorder, MultiSaveLocalBorder, qqq,
            MultipleSetVoltageBorder, MultipleSetCurrentBorder, MultiQuickButtonBorder0, MultiQuickButtonBorder1,
            MultiQuickButtonBorder2, MultiQuickButtonBorder3, MultiQuickButtonBorder4, MultiQuickButtonBorder5;
        internal Button SelectButton, AboutUsButton, Buton, utUsButton, SmallButton, BigButton, BasicButton,
            SeniorButton, MoreButton, FirmUpgradeButton, LogoUpgradeButton, SlaveAddressAdd, SlaveAddressReduce,
            OnlineButton, WifiSlaveAddressAdd, WifiSlaveAddressReduce, WifiConnectButton, WifiwifiConnectButton,
            VoltageSetAdd, VoltageSetReduce, CurrentSetAdd, CurrentSetReduce, SureButton, CheckAdd0, CheckReduce0,
            CheckAdd1, CheckReduce1, CheckAdd2, CheckReduce2, CheckAdd3, CheckReduce3, CheckAdd4, CheckReduce4,
            CheckAdd5, CheckReduce5, CheckAdd6, CheckReduce6, CheckAdd7, CheckReduce7, CheckRead, CheckWrite,
            SynchronizationTimeButton, CycleTimesAdd, CycleTimesReduce, TestStartAdd, TestStartReduce, TestStopAdd,
            TestStopReduce, TestStartRunButton, TestStartPauseButton, CarryOnbutton, TestEndButton1, TestSingleButton,
            TestEndButton2, SaveToLocal, OpenButton, SearchButton, MultipleOnlineButton, MultipleOpenButton,
            MultipleCloseButton, MultiSaveLocalButton, MultipleSetVoltageButton, MultipleSetCurrentButton,
            MultiQuickDataButton0, MultiQuickDataButton1, MultiQuickDataButton2, MultiQuickDataButton3,
            MultiQuickDataButton4, MultiQuickDataButton5;
        internal Label TitleName, lockText, WifiLockText, VolatgeMaxLable, CurrentMaxLable, TitleLable,
            addressNumText, FouseLable, MultipleLoading;
        internal TabControl SelectCommunicationTab;
        internal TabItem USBSelect, WifiSelect;
        internal ComboBox portNamesCombobox, baudRateCombobox, MultiplePortComBox, MultipleBaudRateComBox;
        internal TextBox SlaveAddress, ProductNameText, SerialNumberText, FirmVersionNumberText, PatternText,
            WifiSlaveAddress, WifiProductNameText, WifiSerialNumberText, WifiFirmVersionNumberText, WifiInfoText,
            VoltageMaxText, VoltageSetText, CurrentMaxText, CurrentSetText, BatteryVoltageText, BatteryTempC,
            BatteryTempF, BatteryAhText, BatteryWhText, MsgText, PasswordText, OutVoltageZeroText,
            OutVoltageScaleText, BackVoltageZeroText, BackVoltageScaleText, OutCurrentZeroText, OutCurrentScaleText,
            BackCurrentZeroText, BackCurrentScaleText, CheckMsgText, CycleTimesText, TestStartText, TestStopText,
            ManualText, NowCycleText, NowStepsText, VScanOutCurrentText, VScanStartVoltageText, VScanStopVoltageText,
            VScanProgressVoltageText, VScanDelayText, CScanOutVoltageText, CScanStartCurrentText,
            CScanStopCurrentText, CScanProgressCurrentText, CScanDelayText, inVoltage, outVoltage, outCurrent,
            outPower, SystemTempC, SystemTempF, MultipleSetVoltageText, MultipleSetCurrentText, MultiVsetText0,
            MultiVsetText1, MultiVsetText2, MultiVsetText3, MultiVsetText4, MultiVsetText5, MultiIsetText0,
            MultiIsetText1, MultiIsetText2, MultiIsetText3, MultiIsetText4, MultiIsetText5;
        internal Chart OutVoltageCurrentLine, OutVoltageCurrentLine1;
        internal Grid lines, lines1, MultipleDataGrid;
        internal LineGraph chartVLine, chartALine, chartVLine1, chartALine1;
        internal Popup LinesPopup, LinesPopup1;
        internal RotateTransform VoltmeterAngle, CurrenterAngle;
        internal Ellipse VoltageEllipse, CurrentEllipse;
        internal TextBlock PatteryState;
        internal Slider BrightSlider, VerticalSlider, HorizontalSlider;
        internal RadioButton AutomaticButton, ManualButton;
        internal DataGrid TestDataGrid;
        internal DataGridTextColumn DataGridTextColumn0, DataGridTextColumn1, DataGridTextColumn2,
            DataGridTextColumn3;
        internal ScrollViewer MultScrollViewer, MultScrollViewer1, MultScrollViewer2;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            ((IComponentConnector)this).Connect(1, this);
            Canvas all = Make<Canvas>(2, this);

            // Title bar
            Canvas title = Make<Canvas>(3, all);
            Make<Border>(4, title);
            for (int id = 5; id <= 11; id++) Make<Button>(id, title);
            Make<Label>(12, title);

            // Page selection
            Canvas features = Make<Canvas>(13, all);
            for (int id = 14; id <= 18; id++) Make<Button>(id, features);

            // Single unit: communication (serial and Wi-Fi tabs)
            Canvas single = Make<Canvas>(19, all);
            Canvas communication = Make<Canvas>(20, single);
            TabControl tab = Make<TabControl>(21, communication);
            Canvas usb = AddTo(Make<TabItem>(22, tab), new Canvas());
            Make<ComboBox>(23, usb);
            Make<ComboBox>(24, usb);
            MakeValue(25, usb);
            for (int id = 28; id <= 31; id++) Make<TextBox>(id, usb);
            Make<Label>(32, usb);
            Make<Border>(33, usb);
            MakeFramed(34, usb);
            Canvas wifi = Make<Canvas>(37, Make<TabItem>(36, tab));
            MakeValue(38, wifi);
            for (int id = 41; id <= 44; id++) Make<TextBox>(id, wifi);
            Make<Label>(45, wifi);
            Make<Border>(46, wifi);
            MakeFramed(47, wifi);
            MakeFramed(49, wifi);

            // Basic page: chart, gauges, battery, presets, calibration, clock, backlight
            Canvas basic = Make<Canvas>(51, single);
            MakeChart(52, basic, 510, 278);
            Canvas voltage = Make<Canvas>(61, basic);
            Make<Label>(62, voltage);
            Make<TextBox>(63, voltage);
            Canvas voltmeterPointer = AddTo(voltage, new Canvas());
            Make<RotateTransform>(64, voltmeterPointer);
            Make<Ellipse>(65, voltmeterPointer);
            MakeValue(66, voltage);
            Make<Canvas>(69, voltage);
            Canvas current = Make<Canvas>(70, basic);
            Make<Canvas>(71, current);
            Make<Label>(72, current);
            Make<TextBox>(73, current);
            Canvas currenterPointer = AddTo(current, new Canvas());
            Make<RotateTransform>(74, currenterPointer);
            Make<Ellipse>(75, currenterPointer);
            MakeValue(76, current);
            Canvas tools = Make<Canvas>(79, basic);
            Make<TextBlock>(80, tools);
            Make<Border>(81, tools);
            for (int id = 82; id <= 86; id++) Make<TextBox>(id, tools);
            Make<Border>(87, tools);
            for (int id = 88; id <= 96; id++) Make<Button>(id, tools);
            Canvas checkPassword = Make<Canvas>(97, tools);
            Make<Label>(98, checkPassword);
            Make<TextBox>(99, checkPassword);
            Make<TextBox>(100, checkPassword);
            Make<Button>(101, checkPassword);
            Canvas check = Make<Canvas>(102, tools);
            Make<Border>(103, check);
            // Eight calibration values with their + and - buttons, then CheckMsgText, CheckRead, CheckWrite
            for (int id = 104; id <= 128; id += 3) MakeValue(id, check);
            Canvas time = Make<Canvas>(131, tools);
            Make<Button>(132, time);
            Make<Border>(133, time);
            Make<Slider>(135, Make<Canvas>(134, tools));

            // Senior page: test sequence, its chart and table, voltage and current scans
            Canvas senior = Make<Canvas>(136, single);
            Canvas testSelect = Make<Canvas>(137, senior);
            Make<Border>(138, testSelect);
            Make<RadioButton>(139, testSelect);
            Make<RadioButton>(140, testSelect);
            // CycleCanvas, TestStartCanvas, TestStopCanvas
            for (int id = 141; id <= 149; id += 4) MakeValue(id + 1, Make<Canvas>(id, senior));
            Canvas automatic = Make<Canvas>(153, senior);
            for (int id = 154; id <= 160; id += 2) MakeFramed(id, automatic);
            Make<TextBox>(162, senior);
            Canvas manual = Make<Canvas>(163, senior);
            MakeFramed(164, manual);
            MakeFramed(166, manual);
            Make<TextBox>(168, senior);
            Make<TextBox>(169, senior);
            MakeFramed(170, senior);
            MakeChart(172, senior, 285, 280);
            DataGrid testDataGrid = Make<DataGrid>(181, senior);
            // Columns 0-3 show a step's voltage, current, delay and state (CellEditEnding goes by index)
            testDataGrid.AutoGenerateColumns = false;
            string[] testColumns = { "Voltage", "Current", "Delayed", "State" };
            for (int id = 182; id <= 185; id++) Make<DataGridTextColumn>(id, testDataGrid).Binding = new Binding(testColumns[id - 182]);
            // VoltageScanCanvas (186) and CurrentScanCanvas (209) have the same layout
            for (int id = 186; id <= 209; id += 23)
            {
                Canvas scan = Make<Canvas>(id, senior);
                Make<Border>(id + 1, scan);
                Canvas scanValues = Make<Canvas>(id + 2, scan);
                for (int value = id + 3; value <= id + 15; value += 3) MakeValue(value, scanValues);
                Make<Border>(id + 18, scan);
                MakeFramed(id + 19, scan);
                MakeFramed(id + 21, scan);
            }

            // Readings and output switch
            Canvas outMsg = Make<Canvas>(232, single);
            for (int id = 233; id <= 238; id++) Make<TextBox>(id, outMsg);
            for (int id = 239; id <= 244; id++) Make<Border>(id, outMsg);
            MakeFramed(245, outMsg);

            // Multi-unit page
            Canvas multiple = Make<Canvas>(247, all);
            Make<ComboBox>(248, multiple);
            Make<ComboBox>(249, multiple);
            for (int id = 250; id <= 258; id += 2) MakeFramed(id, multiple);
            Canvas scroll = Make<Canvas>(260, multiple);
            Grid table = Make<Grid>(262, Make<ScrollViewer>(261, scroll));
            // The table code places rows 0 (header) to 32 and columns 0 to 14 by Grid.SetRow/SetColumn;
            // MultScrolCanvas puts each row number at GridNum * 30.
            for (int row = 0; row <= 32; row++) table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            for (int column = 0; column <= 14; column++) table.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Make<ScrollViewer>(263, scroll);
            Make<Canvas>(265, Make<ScrollViewer>(264, scroll));
            foreach (ScrollViewer viewer in new[] { MultScrollViewer, MultScrollViewer1, MultScrollViewer2 })
            {
                // Scrolled through the sliders and ScrollTo*Offset, in both directions
                viewer.HorizontalScrollBarVisibility = viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            Make<Label>(266, scroll);
            // The scroll code maps the sliders onto 0 to 20
            Make<Slider>(267, scroll).Maximum = 20;
            VerticalSlider.Orientation = Orientation.Vertical;
            Make<Slider>(268, scroll).Maximum = 20;
            for (int id = 269; id <= 272; id++) Make<Button>(id, scroll);
            Make<Border>(273, multiple);
            Canvas customSet = Make<Canvas>(274, multiple);
            MakeFramed(275, customSet);
            MakeValue(277, customSet);
            MakeFramed(280, customSet);
            MakeValue(282, customSet);
            // The preset boxes and button borders are found by walking MultiQuickCanvas, by Name
            Canvas multiQuick = Make<Canvas>(286, Make<Canvas>(285, multiple));
            Make<Label>(287, multiQuick);
            for (int id = 288; id <= 299; id++) Make<TextBox>(id, multiQuick);
            for (int id = 300; id <= 310; id += 2) MakeFramed(id, multiQuick);
            Make<Label>(312, all);
            // Baud rates of the single and multi-unit serial links; 115200 is OpenSerial's default
            foreach (ComboBox baudRates in new[] { baudRateCombobox, MultipleBaudRateComBox })
            {
                baudRates.ItemsSource = new[] { "9600", "19200", "38400", "57600", "115200" };
                baudRates.SelectedIndex = 4;
            }

            // Start as the page and mode handlers leave it: Basic page, automatic test mode (its Checked
            // handler hides ManualCanvas), and the calibration values behind the password panel (as
            // SetRestoreAllConfig does)
            SeniorCanvas.Visibility = MultiplePortCanvas.Visibility = CheckCanvas.Visibility = Visibility.Hidden;
            AutomaticButton.IsChecked = true;

            // As x:Name would, give every named control its field's name (the code filters by Name)
            foreach (FieldInfo field in typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.IsAssembly && field.GetValue(this) is FrameworkElement element)
                {
                    element.Name = field.Name;
                }
            }
        }

        /// <summary>
        /// Creates the element of connection id, hands it to Connect and places it in parent.
        /// </summary>
        private T Make<T>(int id, object parent) where T : new()
        {
            T element = new T();
            ((IComponentConnector)this).Connect(id, element);
            return AddTo(parent, element);
        }

        /// <summary>
        /// A Border (id) holding its Button (id + 1).
        /// </summary>
        private void MakeFramed(int id, Panel parent)
        {
            Make<Button>(id + 1, Make<Border>(id, parent));
        }

        /// <summary>
        /// A TextBox (id) and the two Buttons after it (its + and -).
        /// </summary>
        private void MakeValue(int id, Panel parent)
        {
            Make<TextBox>(id, parent);
            Make<Button>(id + 1, parent);
            Make<Button>(id + 2, parent);
        }

        /// <summary>
        /// A chart canvas (id): the Chart whose Content is a Grid of the voltage and current lines,
        /// and the Popup with the clear, screenshot and Excel menu items. The canvas and its Chart get
        /// the size that the DPS window's screenshots use for its two charts.
        /// </summary>
        private void MakeChart(int id, Panel parent, double width, double height)
        {
            Canvas linesCanvas = Make<Canvas>(id, parent);
            linesCanvas.Width = width;
            linesCanvas.Height = height;
            Chart chart = Make<Chart>(id + 1, linesCanvas);
            chart.Width = width;
            chart.Height = height;
            Grid lineGrid = Make<Grid>(id + 2, chart);
            Make<LineGraph>(id + 3, lineGrid);
            Make<LineGraph>(id + 4, lineGrid);
            StackPanel menu = AddTo(Make<Popup>(id + 5, linesCanvas), new StackPanel());
            for (int item = id + 6; item <= id + 8; item++) Make<MenuItem>(item, menu);
        }

        private static T AddTo<T>(object parent, T child)
        {
            if (child is Transform transform) ((UIElement)parent).RenderTransform = transform;
            else if (parent is Panel panel) panel.Children.Add((UIElement)(object)child);
            else if (parent is Decorator decorator) decorator.Child = (UIElement)(object)child;
            else if (parent is Popup popup) popup.Child = (UIElement)(object)child;
            else if (parent is ContentControl content) content.Content = child;
            else if (parent is DataGrid grid) grid.Columns.Add((DataGridColumn)(object)child);
            else if (parent is ItemsControl items) items.Items.Add(child);
            return child;
        }

        /// <summary>
        /// Creates, right after InitializeComponent, what Window_Loaded and the rest use and nothing
        /// else creates. Window_Loaded and TestSerialPortName set the timers' intervals and Tick handlers.
        /// </summary>
        private void BeforeCodeEvent()
        {
            operationPath = AppDomain.CurrentDomain.BaseDirectory;
            // Decimal separator of every value text; JudgeAllLanguage turns it into "," for a comma culture
            decimalSeparator = ".";
            hostName = Dns.GetHostName();
            // No multi-unit search runs yet (TestPortTimer_Tick), and the table follows the active row
            // until the user drags a scroll slider (Roll_MouseLeftButtonDown/Up). The first manual
            // test step starts a run (TestFirstSendManual), as MainWindowDPS sets it.
            isMultipleSearchOver = true;
            isRoll = true;
            isFirstManual = true;

            testPortTimer = new DispatcherTimer();
            receivePortTimer = new DispatcherTimer();
            loopPortTimer = new DispatcherTimer();
            wifiTimeOver = new DispatcherTimer();
            countdownTimer = new DispatcherTimer();
            loopReceiveTimer = new DispatcherTimer();
            sendMultiplePortTimer = new DispatcherTimer();
            loopMultipleSmallPortTimer = new DispatcherTimer();
            delayTimer = new DispatcherTimer();
            receiveMultipleTimer = new DispatcherTimer();

            // UDP socket for the units' Wi-Fi set-up replies (StartReceiveUdp); Window_Loaded binds it
            // to any local address on a port the system picks.
            socketRev = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            localEndPoint = new IPEndPoint(IPAddress.Any, 0);
            // DealReceiveUdp compares bytes 7-10 of each reply with the previous one
            bufferOld = new byte[11];

            testDataList = new List<TestDataModel>();
            excelDataList = new List<ExcelDataModel>();
            productModelLists = new List<ProductModel>();
            clientScoketList = new List<Socket>();
            sendMultipleIntList = new List<int>();
            sendMultipleLoopInts = new List<int>();
            loopMultipleReceiveInts = new List<int>();
            multipleShowModelList = new List<MultiplePortModel>();
            multiProductCategoryList = new List<MultiProductCategory>();
            multiQuickDataList = new List<MultiQuickData>();
            multipleShowLableList = new List<Label>();
            multipleShowLampList = new List<Label>();
            multipleShowCheckBoxList = new List<CheckBox>();
            multipleShowTextBoxList = new List<TextBox>();

            aboutWindow = new AboutWindow();
            firmWareWindow = new FirmWareWindow();
            informationWindow = new InformationWindow();
            languageWindow = new LanguageWindow();
            logoUpgradeWindow = new LogoUpgradeWindow();
            softWindow = new SoftWindow();
            shortcutArrayWindow = new ShortcutArrayWindow();
            checkWindow = new CheckWindow();
            imageProcessWindow = new ImageProcessWindow();
            mainWindowDPS = new MainWindowDPS();
            startWindow = new StartWindow();
            portInfoWindow = new PortInfoWindow();
            wifiNetWorkWindow = new WifiNetWorkWindow();
        }

        /// <summary>
        /// Row test of ChangeTableStatus: the status label of row indexInt is named "MultipleStatusLabel"
        /// and the row's three-digit GridNum (MainWindow.MultiplePortReceive.cs), as ChangeTableUpdate finds it.
        /// </summary>
        private sealed class StatusLabelFilter
        {
            public int indexInt;

            public bool Matches(Label x)
            {
                return x.Name == "MultipleStatusLabel" + indexInt.ToString().PadLeft(3, '0');
            }
        }
    }
}
