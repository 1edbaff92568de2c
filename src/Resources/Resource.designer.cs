// Resource ids of the app, kept in the repo as Xamarin.Android projects keep Resource.designer.cs.
namespace CyvoNor
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int edit_abu = 2130837504;
            public const int edit_berwarna = 2130837505;
        }

        public partial class Id
        {
            public const int ATEActionTaken = 2131230720;
            public const int ATEBtnSubmitEdit = 2131230721;
            public const int ATEJenisLog = 2131230722;
            public const int ATEKategori = 2131230723;
            public const int ATEKeyword = 2131230724;
            public const int ATEditToolbar = 2131230725;
            public const int ATEmptyView = 2131230726;
            public const int ATRecyclerView = 2131230727;
            public const int ATSearchToolbar = 2131230728;
            public const int ATSwipeRefreshLayout = 2131230729;
            public const int ActionTaken = 2131230730;
            public const int AddHariLiburKeterangan = 2131230731;
            public const int AddHariLiburTanggal = 2131230732;
            public const int AssignBy = 2131230733;
            public const int AssignByLayout = 2131230734;
            public const int AssignGroup = 2131230735;
            public const int Button1 = 2131230736;
            public const int CategoryLayout = 2131230737;
            public const int CompleteFollowUpToolbar = 2131230738;
            public const int EksternalBy = 2131230739;
            public const int Extension = 2131230740;
            public const int ExtensionLayout = 2131230741;
            public const int FilterByJenisLog = 2131230742;
            public const int FilterByKategori = 2131230743;
            public const int FollowUpBy = 2131230744;
            public const int FollowUpToolbar = 2131230745;
            public const int JenisLog = 2131230746;
            public const int Kategori = 2131230747;
            public const int KeteranganLibur = 2131230748;
            public const int Keyword = 2131230749;
            public const int LogComplainID = 2131230750;
            public const int LogSearch = 2131230751;
            public const int LogSearchToolbar = 2131230752;
            public const int NoConnection = 2131230753;
            public const int NoConnectionMessageLayout = 2131230754;
            public const int Phone = 2131230755;
            public const int PhoneLayout = 2131230756;
            public const int ProblemCategoryName = 2131230757;
            public const int ProfileToolbar = 2131230758;
            public const int RateNowToolbar = 2131230759;
            public const int ReasonToExternal = 2131230760;
            public const int ReasonToExternalLayout = 2131230761;
            public const int RequestBy = 2131230762;
            public const int RequestByLayout = 2131230763;
            public const int RequestBy_Name = 2131230764;
            public const int RequestDate = 2131230765;
            public const int SearchBy = 2131230766;
            public const int SearchKeyword = 2131230767;
            public const int SolvingTimeText = 2131230768;
            public const int Status = 2131230769;
            public const int StatusApproval = 2131230770;
            public const int StatusApprovalLayout = 2131230771;
            public const int StatusName = 2131230772;
            public const int Subject = 2131230773;
            public const int SubjectLayout = 2131230774;
            public const int Tanggal = 2131230775;
            public const int atSearch = 2131230776;
            public const int btnAddHariLibur = 2131230777;
            public const int btnAddHariLiburTanggal = 2131230778;
            public const int btnApprove = 2131230779;
            public const int btnCall = 2131230780;
            public const int btnChangePassword = 2131230781;
            public const int btnComplete = 2131230782;
            public const int btnEdit = 2131230783;
            public const int btnFollowUp = 2131230784;
            public const int btnLogin = 2131230785;
            public const int btnRating = 2131230786;
            public const int btnReject = 2131230787;
            public const int btnResetSLA = 2131230788;
            public const int btnResumeSLA = 2131230789;
            public const int btnSearch = 2131230790;
            public const int btnSubmit = 2131230791;
            public const int content_frame = 2131230792;
            public const int email = 2131230793;
            public const int employee_name = 2131230794;
            public const int emptyView = 2131230795;
            public const int empty_view = 2131230796;
            public const int etDescription = 2131230797;
            public const int etDescriptionLayout = 2131230798;
            public const int etSubject = 2131230799;
            public const int etSubjectLayout = 2131230800;
            public const int hlAdd = 2131230801;
            public const int hlRecyclerView = 2131230802;
            public const int hlSwipeRefreshLayout = 2131230803;
            public const int homeIPEmptyDataLayout = 2131230804;
            public const int homeIPEmptyDataMessage = 2131230805;
            public const int homeToolbar = 2131230806;
            public const int homeUCEmptyDataLayout = 2131230807;
            public const int homeUCEmptyDataMessage = 2131230808;
            public const int home_logInProgressList = 2131230809;
            public const int home_logUnCompletedList = 2131230810;
            public const int home_swipeRefreshLayout = 2131230811;
            public const int image = 2131230812;
            public const int kategoriSpinner = 2131230813;
            public const int keywordRecyclerView = 2131230814;
            public const int line = 2131230815;
            public const int list_empty_view = 2131230816;
            public const int lnyrKepadaDate = 2131230817;
            public const int lnyrRatingInput = 2131230818;
            public const int log_recyclerview = 2131230819;
            public const int log_swipe = 2131230820;
            public const int myLogRecyclerView = 2131230821;
            public const int myRatingRecyclerView = 2131230822;
            public const int nav_action_taken = 2131230823;
            public const int nav_change_password = 2131230824;
            public const int nav_hari_libur = 2131230825;
            public const int nav_home = 2131230826;
            public const int nav_input_problem = 2131230827;
            public const int nav_input_request = 2131230828;
            public const int nav_log = 2131230829;
            public const int nav_logout = 2131230830;
            public const int nav_rating = 2131230831;
            public const int nav_register = 2131230832;
            public const int nav_view = 2131230833;
            public const int noConnectionMessage = 2131230834;
            public const int noConnectionMessageLayout = 2131230835;
            public const int prRecyclerView = 2131230836;
            public const int prSwipeRefreshLayout = 2131230837;
            public const int probCompletedCount = 2131230838;
            public const int probInProgressCount = 2131230839;
            public const int probUnCompletedCount = 2131230840;
            public const int problemSummaryLayout = 2131230841;
            public const int reqCompletedCount = 2131230842;
            public const int reqInProgressCount = 2131230843;
            public const int reqUnCompletedCount = 2131230844;
            public const int requestSummaryLayout = 2131230845;
            public const int rlRecyclerView = 2131230846;
            public const int rlSwipeRefreshLayout = 2131230847;
            public const int spinnerRating = 2131230848;
            public const int subjectType = 2131230849;
            public const int submitBtn = 2131230850;
            public const int swipeRefreshLayout = 2131230851;
            public const int tabDots = 2131230852;
            public const int toolbarArticles = 2131230853;
            public const int txtActionTaken = 2131230854;
            public const int txtActionTakenLayout = 2131230855;
            public const int txtApprovalNote = 2131230856;
            public const int txtAskedBy = 2131230857;
            public const int txtBiro = 2131230858;
            public const int txtCallType = 2131230859;
            public const int txtCloseNote = 2131230860;
            public const int txtComplainDate = 2131230861;
            public const int txtCompleteDate = 2131230862;
            public const int txtCompleteTime = 2131230863;
            public const int txtCompletedByName = 2131230864;
            public const int txtConfirmNewPassword = 2131230865;
            public const int txtConfirmPasswordLayout = 2131230866;
            public const int txtDelete = 2131230867;
            public const int txtEmail = 2131230868;
            public const int txtEmailLayout = 2131230869;
            public const int txtExtension = 2131230870;
            public const int txtFollowUpDate = 2131230871;
            public const int txtFollowUpName = 2131230872;
            public const int txtFollowUpTime = 2131230873;
            public const int txtGroupName = 2131230874;
            public const int txtInputByDate = 2131230875;
            public const int txtInputByUser = 2131230876;
            public const int txtInstansi = 2131230877;
            public const int txtKeyword = 2131230878;
            public const int txtLogComplainID = 2131230879;
            public const int txtName = 2131230880;
            public const int txtNewPassword = 2131230881;
            public const int txtPassword = 2131230882;
            public const int txtPasswordLayout = 2131230883;
            public const int txtPhone = 2131230884;
            public const int txtProblemCathegory = 2131230885;
            public const int txtProblemDescription = 2131230886;
            public const int txtRating = 2131230887;
            public const int txtRatingNote = 2131230888;
            public const int txtRequestByName = 2131230889;
            public const int txtSolvingTime = 2131230890;
            public const int txtStatusName = 2131230891;
            public const int txtSubject = 2131230892;
            public const int txtTargetDate = 2131230893;
            public const int txtTargetReason = 2131230894;
            public const int viewPager = 2131230895;
        }

        public partial class Layout
        {
            public const int ActionTakenEdit = 2130968576;
            public const int ActionTakenSearch = 2130968577;
            public const int ActionTakenSearchResult = 2130968578;
            public const int AddHariLibur = 2130968579;
            public const int ApprovalDetail = 2130968580;
            public const int ChangePassword = 2130968581;
            public const int CompleteFollowUp = 2130968582;
            public const int FollowUp = 2130968583;
            public const int FormInputProblem = 2130968584;
            public const int FormRequest = 2130968585;
            public const int Home = 2130968586;
            public const int LogSearch = 2130968587;
            public const int Login = 2130968588;
            public const int Profile = 2130968589;
            public const int RateNow = 2130968590;
            public const int ShowLog = 2130968591;
            public const int fragment_home = 2130968592;
            public const int fragment_log = 2130968593;
            public const int fragment_pager = 2130968594;
            public const int fragment_rating = 2130968595;
            public const int hl_fragment = 2130968596;
            public const int item_actiontaken = 2130968597;
            public const int item_harilibur = 2130968598;
            public const int item_inprogress = 2130968599;
            public const int item_keyword = 2130968600;
            public const int item_open = 2130968601;
            public const int item_rating = 2130968602;
            public const int item_register = 2130968663;
            public const int pr_fragment = 2130968603;
            public const int rl_fragment = 2130968604;
        }

        public partial class Menu
        {
            public const int LogMenu = 2131427328;
            public const int at_menu = 2131427329;
            public const int hl_menu = 2131427330;
            public const int nav_menu = 2131427331;
        }

        public partial class String
        {
            public const int action_taken_edit = 2131492864;
            public const int app_name = 2131492865;
            public const int complete_follow_up = 2131492866;
            public const int follow_up = 2131492867;
            public const int home_title = 2131492868;
            public const int log_search = 2131492869;
            public const int messagemanager_detail_approval = 2131492870;
            public const int problem_and_action_taken_directory_search = 2131492871;
            public const int profile = 2131492872;
            public const int rate_now = 2131492873;
        }

        public partial class Style
        {
            public const int AlertDialogCustom = 2131558400;
            public const int AlertDialogTheme = 2131558401;
            public const int AppTheme_Base = 2131558402;
            public const int HomeTheme = 2131558403;
            public const int MyAlertDialogStyle = 2131558404;
            public const int MyAlertDialogTheme = 2131558405;
        }
    }
}
