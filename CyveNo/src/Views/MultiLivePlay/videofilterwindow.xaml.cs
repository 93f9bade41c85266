/*
 * A small draggable window that edits the contrast, brightness, hue and saturation of one tile's
 * player, found each time through MultiLivePlayersCtr.Current.GetPlayBlockItem(Id). Every value
 * has a slider and a text box that mirror each other. A slider's ValueChanged rounds the value,
 * shows it in its box and sends it to the player. Pressing Enter in a box parses the text and
 * moves the slider, which then goes through the same path. On load, the player's current values
 * fill both controls.
 */
using System;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// VideoFilterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFilterWindow : Window
    {
        int id = 0;
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public VideoFilterWindow(int id)
        {
            // Id is assigned before InitializeComponent so that any handler raised while the XAML
            // loads already targets the right tile.
            Id = id;
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left mouse button is down, so the drag is started
            // only while it is pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// The null check is needed because the sliders are declared before the text boxes in the
        /// XAML, so ValueChanged can fire during InitializeComponent before the text box exists.
        /// </summary>
        private void contrastSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.contrastText != null)
            {
                this.contrastText.Text = Math.Round(e.NewValue, 2).ToString();
                // The player receives the value shown in the box, already rounded, e.g. 1.23456
                // becomes 1.23.
                MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).VideoSetContrast((float)Convert.ToDouble(this.contrastText.Text));
            }
        }

        private void brightnessSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.brightnessText != null)
            {
                this.brightnessText.Text = Math.Round(e.NewValue, 2).ToString();
                // Same pattern as contrast: the box text is rounded to two decimals and then
                // parsed back, so the player and the box always agree.
                MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).VideoSetBrightness((float)Convert.ToDouble(this.brightnessText.Text));
            }
        }

        private void hueSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.hueText != null)
            {
                this.hueText.Text = Math.Round(e.NewValue, 2).ToString();
                MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).VideoSetHue((float)Convert.ToDouble(this.hueText.Text));
            }
        }

        private void saturationSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.saturationText != null)
            {
                this.saturationText.Text = Math.Round(e.NewValue, 2).ToString();
                MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).VideoSetSaturation((float)Convert.ToDouble(this.saturationText.Text));
            }
        }

        private void contrastText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                double value;
                // Text that does not parse, such as an empty box, leaves the slider and the player
                // as they were. A parsed value goes through the slider, so WPF may clamp it to the
                // slider's range before ValueChanged forwards it.
                if (double.TryParse(this.contrastText.Text, out value))
                    this.contrastSlider.Value = value;
            }
        }

        private void brightnessText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                double value;
                if (double.TryParse(this.brightnessText.Text, out value))
                    this.brightnessSlider.Value = value;
            }
        }

        private void hueText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                double value;
                if (double.TryParse(this.hueText.Text, out value))
                    this.hueSlider.Value = value;
            }
        }

        private void saturationText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                double value;
                if (double.TryParse(this.saturationText.Text, out value))
                    this.saturationSlider.Value = value;
            }
        }

        /// <summary>
        /// Restores neutral values: 1 for contrast, brightness and saturation, and 0 for hue.
        /// Setting each slider also sends the value again through ValueChanged.
        /// </summary>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            VlcPlayerBlockItemVM vlcPlayerBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);

            this.contrastSlider.Value = 1;
            // This direct call matters when the slider already holds 1, because WPF raises no
            // ValueChanged for an unchanged value and the player would otherwise keep its current
            // setting.
            vlcPlayerBlockItem.VideoSetContrast(1);

            this.brightnessSlider.Value = 1;
            vlcPlayerBlockItem.VideoSetBrightness(1);

            // Hue uses 0 as its neutral value, unlike the other three, which use 1.
            this.hueSlider.Value = 0;
            vlcPlayerBlockItem.VideoSetHue(0);

            this.saturationSlider.Value = 1;
            vlcPlayerBlockItem.VideoSetSaturation(1);

        }

        /// <summary>
        /// Shows the tile's current settings. Setting the sliders raises ValueChanged, which writes
        /// the rounded values back to the player.
        /// </summary>
        private void VideoFilter_Loaded(object sender, RoutedEventArgs e)
        {
            // All four values are read before any slider moves, so ValueChanged writing back to
            // the player cannot affect the values read here.
            VlcPlayerBlockItemVM vlc = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);         
            float contrast = vlc.VideoGetContrast();
            float brightness = vlc.VideoGetBrightness(); ;
            float hue = vlc.VideoGetHue();
            float saturation = vlc.VideoGetSaturation();
            // The text is set before the slider because, when the slider already holds this value,
            // no ValueChanged fires and the box would otherwise keep its old text. For example, a
            // contrast of 1.23456 shows as 1.23 either way.
            contrastText.Text = Math.Round(contrast, 2).ToString();
            contrastSlider.Value = contrast;
            brightnessText.Text = Math.Round(brightness, 2).ToString();
            brightnessSlider.Value = brightness;
            hueText.Text = Math.Round(hue, 2).ToString();
            hueSlider.Value = hue;
            saturationText.Text = Math.Round(saturation, 2).ToString();
            saturationSlider.Value = saturation;
        }


    }
}
