namespace Assets.Scripts.Data
{
    public interface IDataSaver
    {
        void Save(ProgressData data);

        /// <summary>
        /// Overwrites the data with what was saved, and leaves it as it is when nothing was.
        /// </summary>
        void Load(ProgressData data);
    }
}
