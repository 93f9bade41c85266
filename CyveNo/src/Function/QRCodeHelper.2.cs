/*
 * Renders text as a QR code bitmap with QRCoder, using medium error correction, forced UTF-8 with
 * BOM, UTF-8 ECI and the requested version.
 */
using QRCoder;

namespace CyveNo.Function
{
    public static class QRCodeHelper
    {
        public static System.Drawing.Bitmap BuildCode(string msg, int version, int pixel, string icon_path, int icon_size, int icon_border,bool white_edge)
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            QRCodeData qrcodeData = qrGenerator.CreateQrCode(msg, QRCodeGenerator.ECCLevel.M,true,true, QRCodeGenerator.EciMode.Utf8, version );
            QRCode qrcode = new QRCode(qrcodeData);

            System.Drawing.Bitmap icon = null;
            if (!string.IsNullOrEmpty(icon_path))
            {
                icon = new System.Drawing.Bitmap(icon_path);
            }
            // pixel is the size of each module in pixels, icon_size is the icon's percentage of
            // the image, and white_edge controls the quiet-zone border; the icon stays null when
            // no path is given.
            return   qrcode.GetGraphic(pixel, System.Drawing.Color.Black, System.Drawing.Color.White,  icon, icon_size, icon_border,white_edge);
        }
    }
}
