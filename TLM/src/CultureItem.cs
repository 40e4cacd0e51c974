/*
 * Pairs a language's display name with its ISO code. Equality, hashing and ToString all use the
 * ISO code alone, ignoring case, so "DE" and "de" name the same culture whatever their names.
 */
namespace TLM
{
    public class CultureItem
    {
        public CultureItem(string name, string iso)
        {
            this.Name = name;
            this.ISO = iso;
        }

        public string Name { get; private set; }
        public string ISO { get; private set; }

        public override bool Equals(object obj)
        {
            if(obj is CultureItem)
            {
                CultureItem item = (CultureItem)obj;
                // Name plays no part here, so items with different names but the same code compare
                // equal.
                return (string.Compare(this.ISO, item.ISO, true) == 0);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the ISO code ignoring case, as Equals compares it.
            return this.ISO == null ? 0 : this.ISO.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return this.ISO;
        }
    }
}
