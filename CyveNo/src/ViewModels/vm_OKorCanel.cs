/*
 * Singleton view model for the frmOKorCanel confirm dialog. OK sets DialogResult to true, while
 * cancel and releasing the close button set it to false and close the window. Every handler acts
 * on the private frmokorCanel field, and the close button image swaps skins on hover, press and
 * leave.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    public class vm_OKorCanel : ViewModelBase
    {
        frmOKorCanel frmokorCanel;

        static vm_OKorCanel instance = null;
        static readonly object padlock = new object();
        /// <summary>
        /// The lock makes sure concurrent first calls build one instance; with the constructor
        /// private, this is the only way to get one.
        /// </summary>
        public static vm_OKorCanel GetInstance()
        {

            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new vm_OKorCanel();
                }
                return instance;
            }
        }
        private vm_OKorCanel()
        {

        }
        public void frmUpdateDeviceInfo_Load(object sender, RoutedEventArgs e)
        {

        }


        public void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            frmokorCanel.DialogResult = false;
            frmokorCanel.Close();
        }

        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it in WPF, which is
            // why no Close call follows here.
            frmokorCanel.DialogResult = true;
        }

        public void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this handler's event guarantees.
            frmokorCanel.DragMove();
        }


        public void btnClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/btn_Close_hover.png"));
        }

        public void btnClose_Leave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/btn_Close_normal.png"));
        }

        public void btnClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/btn_Close_click.png"));
        }

        public void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            frmokorCanel.DialogResult = false;
            frmokorCanel.Close();
        }

    }
}
