/*
 * Opens the PIN reset window: the same three password boxes and the same ViewModelChangeCKeyPIN as
 * the change window, but with IsReset set to true. Box contents flow into the view model through
 * the PasswordChanged handlers; the constructor fills the boxes from it.
 */
using System.Windows;
using System.Windows.Controls;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.CKeys;

namespace ElvoTor.Views.CKeys
{
    /// <summary>
    /// Interaction logic for ViewResetCKeyPIN.xaml: the codes typed go to the view model as they change.
    /// </summary>
    public partial class ViewResetCKeyPIN : CustomControls.Windows.MoveableWindow
    {
        private readonly ViewModelChangeCKeyPIN viewModel;

        public ViewResetCKeyPIN()
        {
            InitializeComponent();
            viewModel = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelChangeCKeyPIN>();
            // True is the only difference from the change window's setup and tells the shared view
            // model it is resetting.
            viewModel.IsReset = true;
            DataContext = viewModel;
            // viewModel is set before these assignments, so a PasswordChanged raised while filling
            // can write into it. A null becomes an empty box.
            CurrentPINBox.Password = viewModel.CurrentPIN ?? string.Empty;
            NewPINBox.Password = viewModel.NewPIN ?? string.Empty;
            ConfirmNewPINBox.Password = viewModel.ConfirmNewPIN ?? string.Empty;
        }

        private void CurrentPINBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            viewModel.CurrentPIN = ((PasswordBox)sender).Password;
        }

        private void NewPINBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            viewModel.NewPIN = ((PasswordBox)sender).Password;
        }

        private void ConfirmNewPINBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The confirmation is passed on unchanged; no comparison with the new PIN happens
            // here.
            viewModel.ConfirmNewPIN = ((PasswordBox)sender).Password;
        }

        public override void Dispose()
        {
            var dc = DataContext;
            // The manager receives the same object the handlers wrote into.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dc);
            DataContext = null;

            base.Dispose();
        }
    }
}
