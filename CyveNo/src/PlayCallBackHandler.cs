/*
 * Routes player-state callbacks from a decoder to the matching wall grid cell. On a worker task,
 * the JSON arguments are parsed, the cell is looked up by identify, output and squareNum, and the
 * whole callback is passed to that cell's player.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using DrareTra.Helpers;
using DrareTra.Rpc;
using CyveNo.Views;

namespace CyveNo
{
    class PlayCallBackHandler : IReceiveHandler
    {
      

        public string Method { get; } = "Controller/PlayerControl/PlayerState";

        public Task OnReceive(string type, long reqID, string agrs, Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            return Task.Run(() =>
            {
                System.Console.WriteLine($"{Method} {type} {reqID} {agrs}");
                var call = JsonConvert.DeserializeObject<PlayCallBackInfo>(agrs);
                if (call != null)
                {
                    // A missing cell is only written to the console; a cell without a Player drops
                    // the callback silently.
                    var grid = MultiTvWallManager<IBlockGridItemSelector>.Instance
                        .GetBlockGridDecoder(call.identify, call.output, call.squareNum);
                    if (grid != null)
                        grid.Player?.PlayCallBack(call);
                    else
                        System.Console.WriteLine("没有找到对应的宫格" + agrs);
                }
            });
          
        }
       
    }



    /// <summary>
    /// state and description are not read here; they travel with the object into PlayCallBack.
    /// </summary>
    public class PlayCallBackInfo
    {
        public string identify { get; set; }
        public string output { get; set; }
        public int squareNum { get; set; }
        public int state { get; set; }
        public string description { get; set; }
    }
}
