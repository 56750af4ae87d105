/*
 * Builds the main window's visual tree from its XAML and then runs BeforeCodeEvent, which sits in
 * another part of this partial class and shares its fields.
 */
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using InteractiveDataDisplay.WPF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using BravoNia.Model;
using BravoNia.Window;
using BravoNia.WindowDPS;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Point = System.Windows.Point;
using ProductModel = BravoNia.Model.ProductModel;
using RadioButton = System.Windows.Controls.RadioButton;
using Shapes = System.Windows;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Windows.Forms.Timer;
using ToolTip = System.Windows.Controls.ToolTip;
using NPOI.XWPF.UserModel;
using Microsoft.Win32;
using System.Runtime.Remoting.Messaging;

namespace BravoNia.Window
{
    /// <summary>
    /// 设置页面代码
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        public MainWindow()
        {
            #region Loading           
            // InitializeComponent loads the XAML and creates the named controls, so those controls
            // already exist when BeforeCodeEvent runs on the next line.
            InitializeComponent();
            BeforeCodeEvent();
            #endregion
        }        
    }
}
