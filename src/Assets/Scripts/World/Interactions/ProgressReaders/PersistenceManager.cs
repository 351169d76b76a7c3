// Flags of the active save kept by key
public class PersistenceManager
{
    public class SetBoolReader
    {
        public string key;

        public SetBoolReader(string key)
        {
            this.key = key;
        }

        public void Set()
        {
            CrabFile.current.SetInt(key, 1);
        }
    }
}
