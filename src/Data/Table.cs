/*
 * Keyed table of Field entries, where Add(key) stores a freshly constructed Field under that key.
 */
namespace DORLERO.Data
{
    public class Table : DORLERO.Core.Data.TableBase<Field>
    {
        public virtual void Add(string key)
        {
            Add(key, new Field());
        }
    }
}
