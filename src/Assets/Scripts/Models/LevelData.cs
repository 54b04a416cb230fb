/*
 * The current level's progress; here it holds only whether the level is completed.
 */
namespace Assets.Scripts.Models
{
    public class LevelData
    {
        public bool Completed;
    }
}
