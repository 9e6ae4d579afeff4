/*
 * Shows a modal dialog that asks which days a schedule change applies to, and hands the answer
 * back to the caller. The constructor takes a ConfirmType and builds a view model that picks the
 * matching localized question. It binds that view model as DataContext and loads the system
 * question icon. On OK, the checked radio button is mapped to an EditScope in the public
 * EditResult field and DialogResult becomes true. Cancel sets DialogResult to false, so EditResult
 * is only meaningful after ShowDialog returns true.
 */
#region Using

using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using GaldaLix.Common;
using GaldaLix.ViewModel;
using static GaldaLix.View.Control.PJProperty.PJPropertyScheduleTab;

using RP = GaldaLix.Properties.Resources;

#endregion

namespace GaldaLix.View
{
    /// <summary>
    /// Interaction logic for ScheduleEditScopeWindow.xaml
    /// </summary>
    public partial class ScheduleEditScopeWindow : Window
    {
        ScheduleEditScopeViewModel viewmodel;
        /// <summary>
        /// Written only by the OK handler, so it keeps the enum default after Cancel or when no
        /// option is checked.
        /// </summary>
        public EditScope EditResult;

        public ScheduleEditScopeWindow(ConfirmType type)
        {
            InitializeComponent();
            viewmodel = new ScheduleEditScopeViewModel(type);
            this.DataContext = viewmodel;

            // Flow direction follows the current language ID, so the whole dialog can mirror for
            // right-to-left languages.
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            // Question image
            System.Drawing.Icon queIcon = System.Drawing.SystemIcons.Question;
            // The GDI+ icon is turned into a WPF BitmapSource from its handle. Int32Rect.Empty
            // takes the whole image, and the conversion finishes before the Icon is disposed
            // below.
            questionIcon.Source = Imaging.CreateBitmapSourceFromHIcon(
                queIcon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            queIcon.Dispose();
        }

        #region UI event

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true counts null as unchecked. The
            // options are tested in the order only, after, all, and the first checked one wins.
            if (true == btnSelectOnly.IsChecked)
            {
                EditResult = EditScope.SelectOnly;
            }
            else if (true == btnSelectAfter.IsChecked)
            {
                EditResult = EditScope.SelectAfter;
            }
            else if (true == AllDays.IsChecked)
            {
                EditResult = EditScope.AllDays;
            }
            
            // Setting DialogResult is what makes ShowDialog return true to the caller.
            DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        #endregion

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
        }

    }

    class ScheduleEditScopeViewModel : ViewModelBase
    {
        public ScheduleEditScopeViewModel(ConfirmType type)
        {
            // A ConfirmType value not listed here leaves CaptionLabel null.
            switch (type)
            {
                case ConfirmType.Enable:
                    this.CaptionLabel = this.EnableMessage;
                    break;
                case ConfirmType.Disable:
                    this.CaptionLabel = this.DisableMessage;
                    break;
                case ConfirmType.Edit:
                    this.CaptionLabel = this.EditMessage;
                    break;
                case ConfirmType.Delete:
                    this.CaptionLabel = this.DeleteMessage;
                    break;
            }

        }

        public string CaptionLabel { get; set; }

        /// <summary>
        /// Each label getter reads the localized resource on every access, so no backing fields are
        /// kept.
        /// </summary>
        public string TitleLabel { get { return RP.LOC_APP_VERSION; } }
        
        public string DisableMessage { get { return RP.LOC_MSG_SCHEDULE_ENQUIRY_DISABLE; } }
        public string EnableMessage { get { return RP.LOC_MSG_SCHEDULE_ENQUIRY_ENABLE; } }
        public string EditMessage { get { return RP.LOC_MSG_SCHEDULE_ENQUIRY_EDIT; } }
        public string DeleteMessage { get { return RP.LOC_MSG_SCHEDULE_ENQUIRY_REMOVE; } }
        public string OnlyLabel { get { return RP.LOC_SELECTION_DAY_ONLY_AC; } }
        public string LaterLabel { get { return RP.LOC_SELECTION_DAY_LATER_AC; } }
        public string AllLabel { get { return RP.LOC_ALL_AC; } }
        

        public string OkLabel { get { return RP.LOC_OK; } }
        public string CancelLabel { get { return RP.LOC_CANCEL; } }

    }
}
