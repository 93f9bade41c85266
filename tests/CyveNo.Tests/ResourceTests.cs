/*
 * Checks that the built client carries the XAML, skins and images it loads at run time by loading
 * CyveNo.exe from the test's output folder and reading its CyveNo.g.resources stream into a map
 * from part name to text. Each check pairs a part path with a text that the part's content must
 * hold. An empty text leaves only the part's presence to test. The three lists form a cross
 * product: every skin must hold every key in its compiled dictionary and every listed image under
 * its own CommonView folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using Xunit;

namespace CyveNo.Tests
{
    /// <summary>
    /// The skins, images and resource keys the client loads by pack URI, read out of the built CyveNo.exe's
    /// CyveNo.g.resources (WPF finds a part there by its lower-case path; WPF itself doesn't run here).
    /// </summary>
    public class ResourceTests
    {
        /// <summary>
        /// Each name is used both as a compiled dictionary Skins/{name}.baml and as an image folder
        /// Images/{name}/CommonView, so adding a skin here demands the full key set and the full
        /// image set for it.
        /// </summary>
        private static readonly string[] Skins = { "ChineseRedStyle", "StarryGreyStyle", "TelecomBlueStyle" };

        // under SkinHelper.getDirecotryPrefix(): ChannelConfig (login, main window), the live tile (VlcPlayerBlockItemVM),
        // the device tree's icons (DeviceTreeFunction), the skins' live background
        private static readonly string[] SkinImages =
        {
            "icon.png", "icon_login_bg.png", "icon_main_title.png", "icon_main_titleicon.png", "iCON_login_small.png",
            "LivePlay/ICON_1signal.png", "LivePlay/ICON_limmitedpower.png", "LivePlay/iMG_default.jpg",
            "Tree/iCON_location_online_normal.png",
            "Tree/iCON_Self_Divers_online_normal-hascloud.png", "Tree/iCON_Self_Divers_online_normal-nocloud.png",
            "Tree/iCON_Self_Divers_offline_normal-hascloud.png", "Tree/iCON_Self_Divers_offline_normal-nocloud.png",
            "Tree/iCON_Divers_nvr_online_normal-hascloud.png", "Tree/iCON_Divers_nvr_online_normal-nocloud.png",
            "Tree/iCON_Divers_nvr_offline_normal-hascloud.png", "Tree/iCON_Divers_nvr_offline_normal-nocloud.png",
            "Tree/iCON_Divers_online_normal-hascloud.png", "Tree/iCON_Divers_online_normal-nocloud.png",
            "Tree/iCON_Divers_offline_normal-hascloud.png", "Tree/iCON_Divers_offline_normal-nocloud.png",
            "Tree/iCON_Divers_gb_online_normal-hascloud.png", "Tree/iCON_Divers_gb_online_normal-nocloud.png",
            "Tree/iCON_Divers_gb_offline_normal-hascloud.png", "Tree/iCON_Divers_gb_offline_normal-nocloud.png",
            "Tree/iCON_Divers_ss_online_normal-cloud.png", "Tree/iCON_Divers_ss_online_normal-nocloud.png",
            "Tree/iCON_Divers_ss_offline_normal-cloud.png", "Tree/iCON_Divers_ss_offline_normal-nocloud.png",
            "Tree/iCON_SmokeSenser_online.png", "Tree/iCON_SmokeSenser_offline.png",
            "Tree/iCON_GasSenser_online.png", "Tree/iCON_GasSenser_offline.png",
            "Tree/iCON_Millimeter_online.png", "Tree/iCON_Millimeter_offline.png",
            "Tree/iCON_AudioRecognition_online.png", "Tree/iCON_AudioRecognition_offline.png",
        };

        // the keys the live view reads from Application.Current.Resources (VlcPlayerLayerItem, PreviewLivePlayVM)
        private static readonly string[] SkinKeys =
        {
            "LiveBackBackgroundNomarl", "LiveBackBackgroundName", "CommonCMenuStyle", "CommonCMenuSperStyle",
            "LiveplayIconScreenShot", "LiveplayIconRecord", "LiveplayIconVoicecall", "LiveplayIconYuntai", "LiveplayIconVoiceMonitor",
        };

        [Fact]
        public void BuiltClient_HoldsTheSkinsImagesAndKeysItLoads()
        {
            var parts = new Dictionary<string, string>();
            Assembly client = Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyveNo.exe"));
            using (var reader = new ResourceReader(client.GetManifestResourceStream("CyveNo.g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    // Every part is decoded as UTF-8 text from at most 1 << 20 = 1,048,576 bytes,
                    // so only a part's first megabyte is searched. Images decode to text too, but
                    // they are only checked for presence.
                    parts[(string)entry.Key] = Encoding.UTF8.GetString(new BinaryReader((Stream)entry.Value).ReadBytes(1 << 20));
                }
            }
            var missing = new List<string>();
            Action<string, string> need = (part, text) =>
            {
                // The lookup lower-cases the path because the table holds part names in lower
                // case, which lets the paths below keep their mixed case. An absent part, or one
                // without the text, adds "path text" to the list.
                if (!parts.TryGetValue(part.ToLowerInvariant(), out string content) || !content.Contains(text)) missing.Add(part + " " + text);
            };

            need("src/App.baml", "/Skins/TelecomBlueStyle.xaml");
            need("src/Views/MultiLivePlay/MultiVlcPlayersLayer.baml", "StoryboardEnter");
            need("Images/AshSettingStyle/CommonView/iCON_main_bottom.png", "");
            // the timed broadcast's time-slot delete images (TimedbroadcastDetail), as AddBroadcastPlayTime's
            need("src/Views/CloudRadio/TimedbroadcastDetail.baml", "/Images/delete.png");
            need("Images/delete.png", "");
            // 3 skins times (9 keys plus 37 images) gives 138 checks, on top of the 5 single
            // checks above.
            foreach (string skin in Skins)
            {
                foreach (string key in SkinKeys) need($"Skins/{skin}.baml", key);
                foreach (string image in SkinImages) need($"Images/{skin}/CommonView/{image}", "");
            }
            // Collecting failures and asserting once at the end names every missing entry in one
            // run rather than stopping at the first.
            Assert.Empty(missing);
        }
    }
}
