/*
 * Holds the app's shared constants: study time limits, preference keys, store links,
 * MessagingCenter message names and analytics event ids. Events is declared once at namespace
 * level and repeated inside Constants through an empty subclass, so Constants.Events.REFRESH and
 * Events.REFRESH are the same const. MessagingCenter delivers a message only to subscribers that
 * name the same sender and argument types as the Send call.
 */
namespace StudyPlanner
{
    /// <summary>
    /// App-wide values: study lengths, preference keys and store links.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// One step of study time in minutes; durations and plan sessions are whole steps.
        /// </summary>
        public const int SessionLengthMins = 15;
        /// <summary>
        /// CreatePlan drops any share below this, even when it is at least one step; for example,
        /// priority 1 of a total of 4 on a 90-minute day gives 90 * 1 / 4 = 22 by integer division,
        /// so no session is made.
        /// </summary>
        public const int MinSelectableStudyMins = 30;
        /// <summary>
        /// Given in hours, not minutes: 4 hours is 240 minutes, or 16 steps of SessionLengthMins.
        /// </summary>
        public const int MaxSelectableStudyHours = 4;

        // Preference keys
        public const string PP_ACCEPTED = "pp_accepted";
        public const string DETECTED_MYEXAMS = "detected_myexams";
        public const string NOT_DETECTED_MYEXAMS = "not_detected_myexams";
        /// <summary>
        /// RegeneratePlan stores GetCurrentPlanHash here after it rebuilds the plan. The value is
        /// an int taken from the first four bytes of an MD5 hash, so it equals a fresh hash until a
        /// subject, exam or study block changes.
        /// </summary>
        public const string PLAN_HASH = "plan_hash";
        /// <summary>
        /// ELNORIOMetaFile reads the meta file address under this key and uses MetaFileUrl when no
        /// value is stored.
        /// </summary>
        public const string META_FILE_URL = "meta_file_url";
        public const string META_FILE_VERSION = "meta_file_version";

        public const string MetaFileUrl = "https://www.exam-board.example/studyplanner/meta.txt";
        public const string PlayStoreUrl = "https://store.example/android/myexams";
        public const string AppleStoreUrl = "https://store.example/ios/myexams";

        /// <summary>
        /// The same message names as <see cref="StudyPlanner.Events"/>.
        /// </summary>
        public class Events : StudyPlanner.Events { }
    }

    /// <summary>
    /// MessagingCenter message names.
    /// </summary>
    public class Events
    {
        public const string REFRESH = "REFRESH";
        public const string ADD_SUBJECTS_IMPORT = "ADD_SUBJECTS_IMPORT";
        public const string ADD_SUBJECTS_MANUAL = "ADD_SUBJECTS_MANUAL";
        public const string AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE = "AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE";
        /// <summary>
        /// RegeneratePlan sends this before it deletes the sessions from today on, and
        /// GENERATOR_FINISHED after the new sessions and the plan hash are saved. Both use
        /// PlanGenerater as the sender type and carry no argument.
        /// </summary>
        public const string GENERATOR_STARTED = "GENERATOR_STARTED";
        public const string GENERATOR_FINISHED = "GENERATOR_FINISHED";
        /// <summary>
        /// The three home page step commands send these with HomepageViewModel as the sender and no
        /// argument.
        /// </summary>
        public const string HOME_PAGE_SUBJECTS_CLICK = "HOME_PAGE_SUBJECTS_CLICK";
        public const string HOME_PAGE_PRIORITY_CLICK = "HOME_PAGE_PRIORITY_CLICK";
        public const string HOME_PAGE_AVAILABILITY_CLICK = "HOME_PAGE_AVAILABILITY_CLICK";
        /// <summary>
        /// Import sends this with BaseSubjectImporter as the sender type and a bool argument. The
        /// bool is false when the companion data held no subjects.
        /// </summary>
        public const string IMPORT_COMPLETED = "IMPORT_COMPLETED";
        public const string NOTIFICATION_TAP = "NOTIFICATION_TAP";
        public const string OPEN_MY_EXAMS_STORE = "OPEN_MY_EXAMS_STORE";
        public const string SELECT_CALENDAR = "SELECT_CALENDAR";
    }

    /// <summary>
    /// Analytics event ids.
    /// </summary>
    public static class FirebaseEvents
    {
        /// <summary>
        /// The string values are the analytics ids, so renaming a constant leaves the recorded id
        /// unchanged, while editing a value changes it.
        /// </summary>
        public const string DEFAULT_AVAILABILTY_ADDED = "default_availability_added";
        public const string OVERRIDE_AVAILABILTY_ADDED = "override_availability_added";
        public const string EXPORT_MYPROGRESS_FROM_EXPORTPAGE = "export_myprogress_from_exportpage";
        public const string EXPORT_MYPROGRESS_FROM_MYPROGRESS_PAGE = "export_myprogress_from_myprogress_page";
        public const string EXPORT_STUDYPLAN_FROM_EXPORTPAGE = "export_studyplan_from_exportpage";
        public const string EXPORT_STUDYPLAN_FROM_MYPLAN_PAGE = "export_studyplan_from_myplan_page";
        public const string EXPORT_TO_CALENDAR = "export_to_calendar";
        public const string EXPORT_PAGE_OPENED = "export_page_opened";
        public const string GUIDES_PAGE_OPENED = "guides_page_opened";
        public const string HISTORY_PAGE_OPENED = "history_page_opened";
        public const string MYPLAN_PAGE_OPENED = "myplan_page_opened";
        public const string MYPROGRESS_PAGE_OPENED = "myprogress_page_opened";
        public const string MYPROGRESS_WEEKLY_PAGE_OPENED = "myprogress_weekly_page_opened";
        public const string MYPROGRESS_MONTHLY_PAGE_OPENED = "myprogress_monthly_page_opened";
        public const string MYPROGRESS_TOTAL_PAGE_OPENED = "myprogress_total_page_opened";
        public const string IMPORT_FROM_MY_EXAMS_COMPLETED = "import_from_myexams_completed";
        public const string IMPORT_FROM_MY_EXAMS_FAILED_NO_SUBJECTS = "import_from_myexams_failed_no_subjects";
        public const string MYEXAMS_LINK_CLICKED_FROM_AUTO_DETECT = "myexams_link_clicked_from_auto_detect";
        public const string OPENED_SUBJECTS_PAGE_FROM_HAMBURGER = "opened_subjects_page_from_hamburger";
        public const string OPENED_SUBJECTS_PAGE_FROM_HOMEPAGE = "opened_subjects_page_from_homepage";
        public const string OPENED_PRIORITIES_PAGE_FROM_HAMBURGER = "opened_priorities_page_from_hamburger";
        public const string OPENED_PRIORITIES_PAGE_FROM_HOMEPAGE = "opened_priorities_page_from_homepage";
        public const string OPENED_AVAILABILTY_PAGE_FROM_HAMBURGER = "opened_availability_page_from_hamburger";
        public const string OPENED_AVAILABILTY_PAGE_FROM_HOMEPAGE = "opened_availability_page_from_homepage";
        public const string PRIVACY_POLICY_ACCEPTED_CLICKED = "privacy_policy_accepted_clicked";
        public const string PRIVACY_POLICY_OPENED_FROM_HAMBURGER = "privacy_policy_opened_from_hamburger";
        public const string REPORT_AN_ISSUE_CLICKED = "report_an_issue_clicked";
        public const string STUDYPLAN_ADDED_MANUALLY = "studyplan_added_manually";
        public const string STUDYPLAN_EDITED_FROM_MYPLANPAGE = "studyplan_edited_from_myplanpage";
        public const string STUDYPLAN_RECORDING_STARTED = "studyplan_recording_started";
        public const string STUDYPLAN_RECORDING_PAUSED = "studyplan_recording_paused";
        public const string STUDYPLAN_RECORDING_STOPPED = "studyplan_recording_stopped";
        public const string SUBJECT_ADDED_MANUALLY = "subject_added_manually";
        public const string TODAYS_STUDYPLAN_EDITED = "todays_studyplan_edited";
        public const string TODAYS_STUDYPLAN_OPENED_FROM_HOMEPAGE = "todays_studyplan_opened_from_homepage";
        public const string TODAYS_STUDYPLAN_OPENED_FROM_MYPLANPAGE = "todays_studyplan_opened_from_myplanpage";
        public const string TODAYS_STUDYPLAN_OPENED_FROM_NOTIFICATION = "todays_studyplan_opened_from_notification";
        public const string URL_CLICKED = "url_clicked";
    }
}
