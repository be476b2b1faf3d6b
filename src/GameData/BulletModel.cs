/*
 * Plain settable stats for one bullet kind, identified by its string Code.
 */
namespace GameData
{
    public class BulletModel
    {
        public string Code { get; set; }
        public float Speed { get; set; }
        public int StorageCount { get; set; }
        public float AttackRpm { get; set; }
        public float Radius { get; set; }
        public int Damage { get; set; }
    }
}
