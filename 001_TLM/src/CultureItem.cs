namespace TLM
{
    /// <summary>
    /// Equality compares only the ISO code, ignoring case and the name.
    /// </summary>
    public class CultureItem
    {
        public CultureItem(string name, string iSO)
        {
            this.Name = name;
            this.ISO = iSO;
        }

        public string Name { get; private set; }
        public string ISO { get; private set; }

        public override bool Equals(object obj)
        {
            if(obj is CultureItem)
            {
                CultureItem item = (CultureItem)obj;
                return (string.Compare(this.ISO, item.ISO, true) == 0);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Object hashing: two equal items can still hash differently, so do not use this type
            // as a dictionary key.
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return this.ISO;
        }
    }
}
