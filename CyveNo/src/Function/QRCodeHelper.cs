/*
 * Renders a text message as a black-on-white QR code bitmap, with an optional centre icon loaded
 * from a file.
 */
using QRCoder;
using System.Drawing;

namespace CyveNo.Function
{
    public static class QRCodeHelper
    {
        public static Bitmap BuildCode(string msg, int version, int pixel, string icon_path, int icon_size, int icon_border, bool white_edge)
        {

            QRCodeGenerator qRCodeGenerator = new QRCodeGenerator();
            // Error correction is level M, and the text is encoded as UTF-8 with a BOM and a UTF-8
            // ECI marker so that non-ASCII characters decode correctly.
            QRCodeData qrCodeData = qRCodeGenerator.CreateQrCode(msg, QRCodeGenerator.ECCLevel.M, forceUtf8: true, utf8BOM: true, eciMode: QRCodeGenerator.EciMode.Utf8, version);
            QRCode qRCode = new QRCode(qrCodeData);
            Bitmap icon = null;
            if (!string.IsNullOrEmpty(icon_path))
            {
                icon = new Bitmap(icon_path);
            }
            // Pixel sets the size of each module in pixels, icon_size is a percentage of the
            // image, and white_edge turns the quiet-zone border on or off.
            return qRCode.GetGraphic(pixel, Color.Black, Color.White, icon, icon_size, icon_border, white_edge);
        }
    }
}
