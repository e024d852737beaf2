namespace SuperSushiMerge
{
    /// <summary>
    /// Slot counts of one experience level; the level is the highest sushi tier reached.
    /// </summary>
    [System.Serializable]
    public class ExperienceLevelDesc
    {
        public int gridSlotsCount;
        public int beltSlotCount;
    }
}
