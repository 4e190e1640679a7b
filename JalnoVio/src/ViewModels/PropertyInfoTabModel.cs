/*
 * Property tab model that copies the StateInfoElems of the assigned StorageUnit into a bindable
 * collection, first clearing the old element trees level by level.
 */
using JalnoVio.Models;
using CDFCUIContracts.Abstracts;
using System.Collections.ObjectModel;

namespace JalnoVio.ViewModels
{
    public class PropertyInfoTabModel : ITabModel
    {
        public string Header => "属性";
        StorageUnit objectUnit;
        /// <summary>
        /// Recurses before clearing, so the children of every nested element are emptied, not just
        /// the top level.
        /// </summary>
        void TraverseClearUnits(PropInfoElem elem)
        {
            foreach (var item in elem.Children)
            {
                TraverseClearUnits(item);
            }
            elem.Children.Clear();
        }

        public StorageUnit ObjectUnit
        {
            get
            {
                return objectUnit;
            }
            set
            {
                // Assigning the same unit again does nothing, so the existing list is not rebuilt.
                if (objectUnit != value)
                {
                    objectUnit = value;

                    foreach (var item in InfoElems)
                    {
                        TraverseClearUnits(item);
                    }

                    InfoElems.Clear();

                    // A null unit, or one with no StateInfoElems, leaves the collection empty.
                    objectUnit?.StateInfoElems?.ForEach((p) => InfoElems.Add(p));
                }
            }
        }

        public ObservableCollection<PropInfoElem> InfoElems { get; set; } = new ObservableCollection<PropInfoElem>();
    }

}
