/*
 * Models one bookable fare class and links it to a Cabin, a Bag allowance and a ClassRules object,
 * which are all created empty with each Class. Besides the booking data, it carries one piece of
 * view state, IsShowingFareInfo. It also carries a command that flips that flag, so a view can
 * bind a tap to the command and show or hide fare details by binding to the flag.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class Class : BindableBase
    {
        private DelegateCommand _toggleFareInformationClickCommand;

        private bool _isShowingFareInfo;
        private int _id;
        private string _code;
        private string _fareBasisCode;
        private string _description;
        private Cabin _cabin;
        private Bag _bagAllowance;
        private string _branchCode;
        private bool _inPolicy;
        private string _shortDescription;
        private ClassRules _rules;
        private string _outOfPolicyReason;

        /// <summary>
        /// Fields are set here rather than at their declarations. Every string starts empty and
        /// every child object is a new instance, so bindings into Cabin, BagAllowance or Rules find
        /// a non-null object from the start.
        /// </summary>
        public Class()
        {
            // The command has no can-execute predicate, so it is always enabled. Each run negates
            // the flag: false, then true, then false on a third tap. Because it writes through the
            // property, bindings on IsShowingFareInfo are notified each time.
            _toggleFareInformationClickCommand = new DelegateCommand(() =>
            {
                IsShowingFareInfo = !IsShowingFareInfo;
            });

            // The flag starts false, so fare details begin hidden until the command runs once.
            _isShowingFareInfo = false;
            _id = -1;
            _code = "";
            _fareBasisCode = "";
            _description = "";
            _cabin = new Cabin();
            _bagAllowance = new Bag();
            _branchCode = "";
            _inPolicy = false;
            _shortDescription = "";
            _rules = new ClassRules();
            _outOfPolicyReason = "";
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public string FareBasisCode
        {
            get => _fareBasisCode;
            set => SetProperty(ref _fareBasisCode, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public Cabin Cabin
        {
            get => _cabin;
            set => SetProperty(ref _cabin, value);
        }

        public Bag BagAllowance
        {
            get => _bagAllowance;
            set => SetProperty(ref _bagAllowance, value);
        }

        public string BranchCode
        {
            get => _branchCode;
            set => SetProperty(ref _branchCode, value);
        }

        public bool InPolicy
        {
            get => _inPolicy;
            set => SetProperty(ref _inPolicy, value);
        }

        public string ShortDescription
        {
            get => _shortDescription;
            set => SetProperty(ref _shortDescription, value);
        }

        public ClassRules Rules
        {
            get => _rules;
            set => SetProperty(ref _rules, value);
        }

        public string OutOfPolicyReason
        {
            get => _outOfPolicyReason;
            set => SetProperty(ref _outOfPolicyReason, value);
        }

        public bool IsShowingFareInfo
        {
            get => _isShowingFareInfo;
            set => SetProperty(ref _isShowingFareInfo, value);
        }

        /// <summary>
        /// The setter can replace the built-in toggle. A replacement no longer flips
        /// IsShowingFareInfo unless it does so itself.
        /// </summary>
        public DelegateCommand ToggleFareInformationClickCommand
        {
            get => _toggleFareInformationClickCommand;
            set => SetProperty(ref _toggleFareInformationClickCommand, value);
        }
    }
}
