/*
 * Image names for each display state of a mission type: normal, selected, passed and corrupted.
 */
namespace GameData
{
    public class MissionTypeModel : IModel
    {
        public string Code { get; set; }
        public string Image { get; set; }
        public string ImageSelected { get; set; }
        public string ImagePassed { get; set; }
        public string ImageCorrupted { get; set; }
    }
}
