using System.Collections.Generic;

namespace JalnoVio.Models
{
    /// <summary>
    /// One property shown in the property tab, with its own sub-properties.
    /// </summary>
    public class PropInfoElem
    {
        public PropInfoElem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
        public List<PropInfoElem> Children { get; } = new List<PropInfoElem>();
    }
}
