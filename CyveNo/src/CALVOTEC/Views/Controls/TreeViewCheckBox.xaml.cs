/*
 * A CheckBox with one image property registered as "ImageMult". The property has both instance and
 * static accessors, and its default is a bitmap loaded from the skin directory prefix.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CALVOTEC.Views.Controls
{
    public partial class TreeViewCheckBox : CheckBox
    {
        public TreeViewCheckBox()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Static, so the bitmap is built once, when the class is first used, and shared as the
        /// default by every instance.
        /// </summary>
        private static ImageSource imageSource = new BitmapImage(new Uri(CyveNo.SkinHelper.getDirecotryPrefix() + "/iCON_CheckBox_normal.png", UriKind.RelativeOrAbsolute));
        public static readonly DependencyProperty ImageOutProperty =
    DependencyProperty.Register("ImageMult", typeof(ImageSource), typeof(TreeViewCheckBox),
    new PropertyMetadata(imageSource));

        public static ImageSource GetImageMult(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ImageOutProperty);
        }

        public static void SetImageMult(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageOutProperty, value);
        }

        public ImageSource ImageMult { 
            get { return (ImageSource)GetValue(ImageOutProperty); }
            set {
                SetValue(ImageOutProperty, value);
            }
        }
    }
}
