/*
 * A WPF label for one audio entry in a settings list. It exposes its index, name, description and
 * play state as dependency properties so they can be bound, and holds commands supplied from
 * outside. Its click handlers pass user actions to those commands. The play handler picks the stop
 * or play command from IsPlaying, and the delete and add handlers pass the control itself as the
 * parameter.
 */
using System.Windows.Controls;
using System.Windows;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.Controls
{
    public partial class AudioItem : Label
    {
        public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.Register("ItemIndex", typeof(int), typeof(AudioItem), new PropertyMetadata(1));
        /// <summary>
        /// IsStop and IsPlaying start as true and false, but nothing in this class keeps them in
        /// step, so whatever binds them must update both.
        /// </summary>
        public static readonly DependencyProperty IsStopProperty = DependencyProperty.Register("IsStop", typeof(bool), typeof(AudioItem), new PropertyMetadata(true));
        public static readonly DependencyProperty IsPlayingProperty = DependencyProperty.Register("IsPlaying", typeof(bool), typeof(AudioItem), new PropertyMetadata(false));
        public static readonly DependencyProperty AudioNameProperty = DependencyProperty.Register("AudioName", typeof(string), typeof(AudioItem), new PropertyMetadata("自定义1"));
        public static readonly DependencyProperty AudioDescProperty = DependencyProperty.Register("AudioDesc", typeof(string), typeof(AudioItem), new PropertyMetadata("您有一条新的告警消息！您有一条新的告警消息！您有一条新的告警消息！您有一条新的告警消息！您满五十个字"));

        /// <summary>
        /// All four commands default to null, and each handler uses a null-conditional call, so
        /// clicking an action whose command was never bound does nothing.
        /// </summary>
        public static readonly DependencyProperty ItemStopPlayClickProperty = DependencyProperty.Register("ItemStopPlayClick", typeof(CommandBase), typeof(AudioItem), new PropertyMetadata(null));
        public static readonly DependencyProperty ItemPlayClickProperty = DependencyProperty.Register("ItemPlayClick", typeof(CommandBase), typeof(AudioItem), new PropertyMetadata(null));
        public static readonly DependencyProperty ItemDeleteClickProperty = DependencyProperty.Register("ItemDeleteClick", typeof(CommandBase), typeof(AudioItem), new PropertyMetadata(null));
        public static readonly DependencyProperty AddClickProperty = DependencyProperty.Register("AddClick", typeof(CommandBase), typeof(AudioItem), new PropertyMetadata(null));

        public AudioItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 项索引
        /// </summary>
        public int ItemIndex
        {
            get { return (int)GetValue(ItemIndexProperty); }
            set { SetValue(ItemIndexProperty, value); }
        }

        public bool IsStop
        {
            get { return (bool)GetValue(IsStopProperty); }
            set { SetValue(IsStopProperty, value); }
        }

        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            set { SetValue(IsPlayingProperty, value); }
        }

        public string AudioName
        {
            get { return (string)GetValue(AudioNameProperty); }
            set { SetValue(AudioNameProperty, value); }
        }

        public string AudioDesc
        {
            get { return (string)GetValue(AudioDescProperty); }
            set { SetValue(AudioDescProperty, value); }
        }

        public CommandBase ItemStopPlayClick { 
            get { return (CommandBase)GetValue(ItemStopPlayClickProperty); }
            set { SetValue(ItemStopPlayClickProperty, value); }
        }

        public CommandBase ItemPlayClick
        {
            get { return (CommandBase)GetValue(ItemPlayClickProperty); }
            set { SetValue(ItemPlayClickProperty, value); }
        }

        public CommandBase ItemDeleteClick
        {
            get { return (CommandBase)GetValue(ItemDeleteClickProperty); }
            set { SetValue(ItemDeleteClickProperty, value); }
        }

        public CommandBase AddClick
        {
            get { return (CommandBase)GetValue(AddClickProperty); }
            set { SetValue(AddClickProperty, value); }
        }

        /// <summary>
        /// One button toggles playback: when IsPlaying is true it runs the stop command, otherwise
        /// the play command. Either way it passes the clicked element (sender) rather than this
        /// control, unlike the delete and add handlers.
        /// </summary>
        private void PlayClicked(object sender, RoutedEventArgs e)
        {
            if(IsPlaying)
            {
                ItemStopPlayClick?.Execute(sender);
            }
            else
            {
                ItemPlayClick?.Execute(sender);
            }
        }

        /// <summary>
        /// Passing this lets the command read the entry's ItemIndex, AudioName or other properties
        /// to know which item to remove.
        /// </summary>
        private void DeleteClicked(object sender, RoutedEventArgs e)
        {
            ItemDeleteClick?.Execute(this);
        }

        private void AddClicked(object sender, RoutedEventArgs e)
        {
            AddClick?.Execute(this);
        }
    }
}
