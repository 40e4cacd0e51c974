/*
 * Shows a modal message box built in code: a message, an optional icon, an optional checkbox, an
 * optional expandable details text and a row of buttons chosen by a bit mask. The constructor
 * creates all six buttons once with translated captions and keeps them in buttonList; assigning
 * Buttons rebuilds the visible row from that list. Each button click stores a result code and
 * closes the window, and the caller reads UserResult after ShowDialog returns. Window_Loaded
 * resets the result to MessageBoxResult.None first, so closing the window without a button leaves
 * that value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Annotations;
using System.Collections.Generic;
using PELBEZA.ProgramFrame.DN4.Default.UserMessages;

namespace PELBEZA.ProgramFrame.DN4.Default
{

	/// <summary>
	/// Interaktionslogik für MessageBoxWindow.xaml
	/// </summary>
	public partial class MessageBoxWindow : Window
	{
        /// <summary>
        /// Code of the button that closed the window; it keeps the None value when the window is
        /// closed any other way.
        /// </summary>
        private int userResult;
        /// <summary>
        /// A bit mask of the visible buttons, made of UserMessageButtons values.
        /// </summary>
        private int buttons = UserMessageButtons.OK;
        private double defaultCheckRowHeight = 30;
        /// <summary>
        /// Maps each UserMessageButtons flag to its single Button; filled once by Initialize, so
        /// RefreshButtons can index any of the six flags without a check.
        /// </summary>
        private Dictionary<int, Button> buttonList = new Dictionary<int, Button>();

        public MessageBoxWindow()
        {
            this.InitializeComponent();

            this.Initialize();
        }


        #region EventHandler

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset before any click can happen, so a later close through the title bar reports
            // None.
            this.userResult = (int)MessageBoxResult.None;
            // Caps the window at 70% of the primary screen's width and height.
            this.MaxWidth = SystemParameters.PrimaryScreenWidth * 0.7;
            this.MaxHeight = SystemParameters.PrimaryScreenHeight * 0.7;
            // Sets the initial "show details" header the same way as when the user collapses the
            // expander.
            this.expanderDetails_Collapsed(sender, e);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void buttonRepeat_Click(object sender, RoutedEventArgs e)
        {
            // Each click handler stores its code before closing: Repeat 5, Ignore 6, OK 1, Yes 3,
            // No 4, Cancel 2.
            this.userResult = 5;
            this.Close();
        }

        private void buttonIgnore_Click(object sender, RoutedEventArgs e)
        {
            this.userResult = 6;            
            this.Close();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            this.userResult = 1;            
            this.Close();
        }

        private void buttonYes_Click(object sender, RoutedEventArgs e)
        {
            this.userResult = 3;
            this.Close();
        }

        private void buttonNo_Click(object sender, RoutedEventArgs e)
        {
            this.userResult = 4;
            this.Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.userResult = 2;
            this.Close();
        }

        private void expanderDetails_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from the translation lookup is swallowed, leaving the header
                // unchanged instead of escaping the event handler.
                this.expanderDetails.Header = ProgramGlobals.Translate["DetailMsgWin_HideDetails"];
            }
            catch (Exception ex)
            {
            }
        }

        private void expanderDetails_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.expanderDetails.Header = ProgramGlobals.Translate["DetailMsgWin_ShowDetails"];
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
            // The button width is read from the translation table as text and converted to a
            // number; a non-numeric entry makes the conversion throw and the constructor fail.
            double buttonDefaultWith = Convert.ToDouble(ProgramGlobals.Translate["ButtonDefaultWith"]);

            Button button;

            // OK
            button = new Button();
            button.Content = ProgramGlobals.Translate["Button_OK"];
            button.Width = buttonDefaultWith;
            button.Margin = new Thickness(4, 0, 4, 0);
            button.Click += new RoutedEventHandler(this.buttonOk_Click);
            // Keyed by flag value; Dictionary.Add throws on a repeated key, so the six flags must
            // be distinct values.
            this.buttonList.Add(UserMessageButtons.OK, button);

            // CANCEL
            button = new Button();
            button.Content = ProgramGlobals.Translate["Button_Cancel"];
            button.Width = buttonDefaultWith;
            button.Margin = new Thickness(4, 0, 4, 0);
            button.Click += new RoutedEventHandler(this.buttonCancel_Click);
            this.buttonList.Add(UserMessageButtons.Cancel, button);
            
            // YES
            button = new Button();
            button.Content = ProgramGlobals.Translate["Button_Yes"];
            button.Width = buttonDefaultWith;
            button.Margin = new Thickness(4, 0, 4, 0);
            button.Click += new RoutedEventHandler(this.buttonYes_Click);
            this.buttonList.Add(UserMessageButtons.Yes, button);

            // NO
            button = new Button();
            button.Content = ProgramGlobals.Translate["Button_No"];
            button.Width = buttonDefaultWith;
            button.Margin = new Thickness(4, 0, 4, 0);
            button.Click += new RoutedEventHandler(this.buttonNo_Click);
            this.buttonList.Add(UserMessageButtons.No, button);

            // REPEAT
            button = new Button();
            button.Content = ProgramGlobals.Translate["Button_Repeat"];
            button.Width = buttonDefaultWith;
            button.Margin = new Thickness(4, 0, 4, 0);
            button.Click += new RoutedEventHandler(this.buttonRepeat_Click);
            this.buttonList.Add(UserMessageButtons.Repeat, button);

            // IGNORE
            button = new Button();
            button.Content = ProgramGlobals.Translate["Button_Ignore"];
            button.Width = buttonDefaultWith;
            button.Margin = new Thickness(4, 0, 4, 0);
            button.Click += new RoutedEventHandler(this.buttonIgnore_Click);
            this.buttonList.Add(UserMessageButtons.Ignore, button);
        }

        /// <summary>
        /// Rebuilds the row in a fixed order (Repeat, Ignore, OK, Yes, No, Cancel) whatever order
        /// the flags were combined in: Buttons = Cancel | OK shows OK then Cancel, right-aligned,
        /// while OK alone is centered. Bits other than these six are ignored.
        /// </summary>
        private void RefreshButtons()
        {
            // Cleared first so buttons from a previous mask disappear and no Button is added
            // twice; WPF rejects adding an element that already has a parent.
            this.stackPanelButtons.Children.Clear();

            if ((this.buttons & UserMessageButtons.Repeat) == UserMessageButtons.Repeat)
                this.stackPanelButtons.Children.Add(this.buttonList[UserMessageButtons.Repeat]);

            if ((this.buttons & UserMessageButtons.Ignore) == UserMessageButtons.Ignore)
                this.stackPanelButtons.Children.Add(this.buttonList[UserMessageButtons.Ignore]);

            if ((this.buttons & UserMessageButtons.OK) == UserMessageButtons.OK)
                this.stackPanelButtons.Children.Add(this.buttonList[UserMessageButtons.OK]);

            if ((this.buttons & UserMessageButtons.Yes) == UserMessageButtons.Yes)
                this.stackPanelButtons.Children.Add(this.buttonList[UserMessageButtons.Yes]);
            
            if ((this.buttons & UserMessageButtons.No) == UserMessageButtons.No)
                this.stackPanelButtons.Children.Add(this.buttonList[UserMessageButtons.No]);

            if ((this.buttons & UserMessageButtons.Cancel) == UserMessageButtons.Cancel)
                this.stackPanelButtons.Children.Add(this.buttonList[UserMessageButtons.Cancel]);

            // A single button is centered; none or several are right-aligned.
            if (this.stackPanelButtons.Children.Count == 1)
                this.stackPanelButtons.HorizontalAlignment = HorizontalAlignment.Center;            
            else
                this.stackPanelButtons.HorizontalAlignment = HorizontalAlignment.Right;
        }

        #endregion

        #region Public Property

        public string MessageText
        {
            set
            {
                this.textBlockMessage.Text = value;
            }
            get
            {
                return this.textBlockMessage.Text;
            }
        }      

        /// <summary>
        /// Setting re-renders the row immediately; until Buttons is assigned, this code does not
        /// fill the row, even though the field defaults to OK.
        /// </summary>
        public int Buttons
        {
            set
            {
                this.buttons = value;
                this.RefreshButtons();
            }
            get
            {
                return this.buttons;
            }
        }       

        /// <summary>
        /// Read this after ShowDialog returns. The values for OK and Cancel are the same codes as
        /// the matching MessageBoxResult members.
        /// </summary>
        public int UserResult
        {
            get
            {
                return this.userResult;
            }
        }

        public bool? IsChecked
        {
            set
            {
                this.checkMessage.IsChecked = value;
            }
            get
            {
                return this.checkMessage.IsChecked;
            }
        }

        public string CheckMessage
        {
            set
            {
                this.checkMessage.Content = value;
            }
            get
            {
                // Null content reads as an empty string; non-string content makes the cast throw
                // InvalidCastException.
                if (this.checkMessage.Content == null)
                    return string.Empty;
                return (string)this.checkMessage.Content;
            }
        }

        public bool CheckVisible
        {
            set
            {
                if (value)
                    this.checkMessage.Visibility = Visibility.Visible;
                else
                    this.checkMessage.Visibility = Visibility.Collapsed;
            }
            get
            {
                // True only for Visible; the setter uses Collapsed rather than Hidden, so a hidden
                // checkbox gives up its layout space.
                return this.checkMessage.Visibility == Visibility.Visible ? true : false;
            }
        }

        public System.Windows.Media.ImageSource MessageIcon
        {
            set
            {
                this.imageIcon.Source = value;
            }
            get
            {
                return this.imageIcon.Source;
            }
        }

        public bool DetailMessageVisible
        {
            set
            {

                if (value)
                    this.expanderDetails.Visibility = Visibility.Visible;
                else
                    this.expanderDetails.Visibility = Visibility.Collapsed;
            }
            get
            {
                // True only for Visible; Collapsed removes the whole expander, header included,
                // from the layout.
                return this.expanderDetails.Visibility == Visibility.Visible ? true : false;
            }
        }

        public string DetailMessageText
        {
            set
            {
                this.textBoxDetails.Text = value;
            }
            get
            {
                return this.textBoxDetails.Text;
            }
        }	

        #endregion
    
    }
}
