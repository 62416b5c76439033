using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using BelraLor.Win32;
using System.Security;

namespace BelraLor.Controls
{
    /// <summary>
    /// Class to show application specific message boxes
    /// </summary>
    public sealed class MessageBox
    {
        /// <summary>
        /// These are the Win32 dialog return codes; only OK, Cancel, Yes and No are mapped back
        /// below.
        /// </summary>
        private const int IDOK = 1;
        private const int IDCANCEL = 2;
        private const int IDABORT = 3;
        private const int IDRETRY = 4;
        private const int IDIGNORE = 5;
        private const int IDYES = 6;
        private const int IDNO = 7;
        /// <summary>
        /// Default-button flags that are OR-ed into the style word passed to the native call; the
        /// first button is the default when no flag is set.
        /// </summary>
        private const int DEFAULT_BUTTON1 = 0x00000000;
        private const int DEFAULT_BUTTON2 = 0x00000100;
        private const int DEFAULT_BUTTON3 = 0x00000200;

        /// <summary>
        /// The constructor is private because every member is static.
        /// </summary>
        private MessageBox() { }

        /// <summary>
        /// Maps a native return code to a WPF result. Any code other than OK, Cancel, Yes or No,
        /// including abort, retry and ignore, comes back as No.
        /// </summary>
        private static MessageBoxResult Win32ToMessageBoxResult(int value)
        {
            switch (value)
            {
                case MessageBox.IDOK:
                    return MessageBoxResult.OK;
                case MessageBox.IDCANCEL:
                    return MessageBoxResult.Cancel;
                case MessageBox.IDYES:
                    return MessageBoxResult.Yes;
                case MessageBox.IDNO:
                    return MessageBoxResult.No;
            }

            return MessageBoxResult.No;
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, button, and icon; and that accepts a default message box result and complies with the specified options.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            // Overloads without an owner handle go straight to the WPF message box, which decides
            // the owner itself.
            return System.Windows.MessageBox.Show(messageBoxText, caption, button, icon, defaultResult, options);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, button, and icon; and that accepts a default message box result.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption, button, icon, defaultResult, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, button, and icon.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, and button.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box that has a message and title bar caption; and that accepts a caption and message string.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box that has a message.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(string messageBoxText)
        {
            return System.Windows.MessageBox.Show(messageBoxText, String.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified object and with the specified message, title bar caption, button, icon, default result and options.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(IntPtr owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            // Overloads that take a native handle go through ShowCore, which requires a non-zero
            // handle unless a service or desktop-only option is set.
            return MessageBox.ShowCore(owner, messageBoxText, caption, button, icon, defaultResult, options);
        }

        /// <summary>
        /// Displays a message box in front of the specified object and with the specified message, title bar caption, button, icon and default result.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(System.IntPtr owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return MessageBox.ShowCore(owner, messageBoxText, caption, button, icon, defaultResult, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified object and with the specified message, title bar caption, button and icon.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(IntPtr owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.ShowCore(owner, messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified object and with the specified message, title bar caption, and button.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(IntPtr owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBox.ShowCore(owner, messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified object and with the specified message and title bar caption.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(IntPtr owner, string messageBoxText, string caption)
        {
            return MessageBox.ShowCore(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified object and with the specified message.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(IntPtr owner, string messageBoxText)
        {
            return MessageBox.ShowCore(owner, messageBoxText, String.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified window and with the specified message, title bar caption, button, icon and default result.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            // Overloads that take a Window owner hand it to the WPF message box unchanged.
            return System.Windows.MessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult, options);
        }

        /// <summary>
        /// Displays a message box in front of the specified window and with the specified message, title bar caption, button, icon and default result.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return System.Windows.MessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified window and with the specified message, title bar caption, button and icon.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(owner, messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified window and with the specified message, title bar caption, and button.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return System.Windows.MessageBox.Show(owner, messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified window and with the specified message and title bar caption.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return System.Windows.MessageBox.Show(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Displays a message box in front of the specified window and with the specified message.
        /// </summary>
        [SecurityCritical]
        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return System.Windows.MessageBox.Show(owner, messageBoxText, String.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None);
        }

        /// <summary>
        /// Converts resultHint to an Int32 that will be passed to User32.MessageBox and given back.
        /// </summary>
        private static int DefaultResultToButtonNumber(MessageBoxResult result, MessageBoxButton button)
        {
            // The loop runs at most once; break serves as an early exit to the first-button
            // default.
            while (true)
            {
                if (result == MessageBoxResult.None)
                {
                    break;
                }

                // The returned flag names the position of the default button, not the result
                // value. For example, Cancel is the second button in OKCancel but the third in
                // YesNoCancel.
                switch (button)
                {
                    case MessageBoxButton.OK:
                        break;//DEFAULT_BUTTON1 = 0;
                    case MessageBoxButton.OKCancel:
                        if (result == MessageBoxResult.Cancel)
                        {
                            //"if OKCancel, and Cancel is the default button,
                            //return the number of the second button = DEFAULT_BUTTON2"
                            return MessageBox.DEFAULT_BUTTON2; //DEFAULT_BUTTON2 = &H100
                        }
                        break;
                    case MessageBoxButton.YesNo:
                        if (result == MessageBoxResult.No)
                        {
                            //"if YesNo, and No is the default button,
                            //return the number of the second button = DEFAULT_BUTTON2"
                            return MessageBox.DEFAULT_BUTTON2;//DEFAULT_BUTTON2 = &H100
                        }
                        break;
                    case MessageBoxButton.YesNoCancel:
                        switch (result)
                        {
                            case MessageBoxResult.No:
                                //"If YesNoCancel and No is the default button,
                                //return the number of the second button = DEFAULT_BUTTON2"
                                return MessageBox.DEFAULT_BUTTON2; //DEFAULT_BUTTON2 = &H100
                            case MessageBoxResult.Cancel:
                                //"If YesNoCancel and Cancel is the default button,
                                //return the number of the third button = DEFAULT_BUTTON3"
                                return MessageBox.DEFAULT_BUTTON3; //DEFAULT_BUTTON3 = &H200
                        }
                        break;
                }
                break;
            }

            // This is reached when there is no default, when the default is the first button, or
            // when the result does not fit the button set. Yes with OKCancel, for instance, makes
            // the first button the default.
            return MessageBox.DEFAULT_BUTTON1;
        }

        /// <summary>
        /// Core routine that takes the hOwner and pops the dialog.
        /// </summary>
        /// <SecurityNote>
        ///   Critical - calls Win32 call MessageBox that creates Win32 UI void.
        /// </SecurityNote>
        [SecurityCritical]
        internal static MessageBoxResult ShowCore(
            IntPtr owner,
            string messageBoxText,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon,
            MessageBoxResult defaultResult,
            MessageBoxOptions options
            )
        {
            // The checks run before any native call, so an undefined enum value raises
            // InvalidEnumArgumentException instead of reaching the native style word.
            if (!IsValidMessageBoxButton(button))
            {
                throw new InvalidEnumArgumentException("button", (int)button, typeof(MessageBoxButton));
            }
            if (!IsValidMessageBoxImage(icon))
            {
                throw new InvalidEnumArgumentException("icon", (int)icon, typeof(MessageBoxImage));
            }
            if (!IsValidMessageBoxResult(defaultResult))
            {
                throw new InvalidEnumArgumentException("defaultResult", (int)defaultResult, typeof(MessageBoxResult));
            }
            if (!IsValidMessageBoxOptions(options))
            {
                throw new InvalidEnumArgumentException("options", (int)options, typeof(MessageBoxOptions));
            }

            // Service-notification and desktop-only boxes must not have an owner. Every other kind
            // must have one; ownerless boxes of that kind belong to the WPF message box.
            if ((options & (MessageBoxOptions.ServiceNotification |
                            MessageBoxOptions.DefaultDesktopOnly)) != (MessageBoxOptions)0)
            {
                if (owner != IntPtr.Zero)
                {
                    throw new ArgumentException("Cannot show message box with owner");
                }
            }
            else
            {
                if (owner == IntPtr.Zero)
                {
                    throw new InvalidOperationException("To show message box with empty owner System.Windows.MessageBox should be used");
                }
            }

            // The button set, icon, default-button flag and options occupy separate bit ranges, so
            // OR-ing them builds one native style word.
            int buttonId = (int)button | (int)icon | MessageBox.DefaultResultToButtonNumber(defaultResult, button) | (int)options;

            // HandleRef wraps the raw owner handle for the native call.
            return Win32ToMessageBoxResult(Win32Wrapper.MessageBox(new HandleRef(null, owner), messageBoxText, caption, buttonId));
        }

        #region validate behaviour

        /// <summary>
        /// Only the four button sets defined by WPF are accepted.
        /// </summary>
        private static bool IsValidMessageBoxButton(MessageBoxButton value)
        {
            if (value != MessageBoxButton.OK && value != MessageBoxButton.OKCancel &&
                 value != MessageBoxButton.YesNo && value != MessageBoxButton.YesNoCancel)
            {
                return false;
            }
            return true;
        }

        private static bool IsValidMessageBoxImage(MessageBoxImage value)
        {
            if (value != MessageBoxImage.Asterisk && value != MessageBoxImage.Error &&
                 value != MessageBoxImage.Exclamation && value != MessageBoxImage.Hand &&
                 value != MessageBoxImage.Information && value != MessageBoxImage.None &&
                 value != MessageBoxImage.Question && value != MessageBoxImage.Stop &&
                 value != MessageBoxImage.Warning)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the results that Win32ToMessageBoxResult can produce are accepted as a default.
        /// </summary>
        private static bool IsValidMessageBoxResult(MessageBoxResult value)
        {
            switch (value)
            {
                case MessageBoxResult.Cancel:
                case MessageBoxResult.No:
                case MessageBoxResult.None:
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return true;
            }

            return false;
        }

        private static bool IsValidMessageBoxOptions(MessageBoxOptions value)
        {
            // The mask clears the four option bits that are allowed. Any other set bit makes the
            // value invalid, and zero (None) passes.
            const int checkOptionBits = ~0x00200000 & ~0x00100000 & ~0x00080000 & ~0x00020000;
            if ((value & (MessageBoxOptions)checkOptionBits) == (MessageBoxOptions)0)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
