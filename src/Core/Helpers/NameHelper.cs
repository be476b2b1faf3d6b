using System.Linq;
using SceneMain;
using Utils;

namespace Core.Helpers
{
    public static class NameHelper
    {
        /// <summary>
        /// The first castle title not borne by a castle of the current stage; when all are taken,
        /// the first title.
        /// </summary>
        public static string GetFreeCastleName()
        {
            var titles = GameDataManager.Settings.CastleTitles;
            // The stage is not yet known to the controller while its constructor builds the first
            // castle; no title is taken then.
            var stage = MainController.Instance.Stage;
            var usedTitles = stage == null ? new string[0] : stage.Castles.Values.Select(x => x.Title).ToArray();
            return titles.FirstOrDefault(x => !usedTitles.Contains(x)) ?? titles.FirstOrDefault();
        }
    }
}
