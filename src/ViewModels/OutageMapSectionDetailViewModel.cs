/*
 * A view model for the detail page of one outage map section, turning that section's outages into
 * a bindable list of groups. Assigning OutageSection, including in the constructor, rebuilds
 * SectionItems, so the list always follows the current section. The two counts are derived from
 * the section on each read.
 */
using System.Collections.ObjectModel;
using MELRATOR.Models;

namespace MELRATOR.ViewModels
{
    public class OutageMapSectionDetailViewModel : BaseViewModel
    {
        Section _outageSection;
		ObservableCollection<OutageGroup> _sectionItems;

		public OutageMapSectionDetailViewModel() : this(new Section()) { }
        public OutageMapSectionDetailViewModel(Section outageSection)
        {
            Title = Resources.OutageMapSectionDetailsPageTitle;
			this.OutageSection = outageSection;
        }

        public Section OutageSection { 
            get { return _outageSection; } 
            set 
            {
                SetProperty(ref _outageSection, value); 
                // SetProperty runs first and then the list is rebuilt from the new value, wrapping
                // each outage in its own OutageGroup in source order.
                SectionItems = createTableItems(value);
            } 
        }

        /// <summary>
        /// These getters read straight from OutageSection and raise no change notification of their
        /// own; a null customer count or outage list reads as 0.
        /// </summary>
        public int CustomersAffectedCount { get { return OutageSection.CustomerCount ?? 0; } }

        public int TotalOutages { get { return OutageSection.Outages?.Count ?? 0; } }

        public ObservableCollection<OutageGroup> SectionItems
        {
            get => _sectionItems;
            set => SetProperty(ref _sectionItems, value);
        }

        private ObservableCollection<OutageGroup> createTableItems(Section outageSection)
        {
            ObservableCollection<OutageGroup> sectionItems = new ObservableCollection<OutageGroup>();
            foreach (Outage outage in outageSection.Outages)
            {
                sectionItems.Add(new OutageGroup(outage));
            }
            return sectionItems;
        }
    }

}
