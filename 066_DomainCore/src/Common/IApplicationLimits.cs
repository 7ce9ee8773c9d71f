namespace Domain.Core.Common
{
    /// <summary>How many objects of each kind a project may hold (a domain service).</summary>
    public interface IApplicationLimits
    {
        /// <summary>The most USB barcode readers the target may have.</summary>
        int UsbBarCodeReader { get; }

        /// <summary>The most graphic objects one screen may hold.</summary>
        int ObjectPerScreen { get; }

        /// <summary>The most content displays (popups) one screen may hold.</summary>
        int Popups { get; }

        /// <summary>The most file managers one screen may hold.</summary>
        int FileManager { get; }

        /// <summary>The most elements an array variable or array type may have.</summary>
        int MaxArrayElements { get; }

        /// <summary>The limits of the target.</summary>
        UserDefinedLimits DefaultLimits { get; }

        /// <summary>The limits the user set for the project; null while the target's hold.</summary>
        UserDefinedLimits UserDefinedLimits { get; set; }

        /// <summary>Keeps <paramref name="userDefinedLimits"/> as the user's limits of the open project (saved with it), which take over the target's.</summary>
        void UpdateLimit(UserDefinedLimits userDefinedLimits, StoreInfo storeInfo);
    }

    /// <summary>One set of the project's count limits.</summary>
    public class UserDefinedLimits
    {
        /// <summary>The most ranges a range converter may have.</summary>
        public int RangeConverter { get; set; }

        /// <summary>The most variables the project may hold.</summary>
        public int Variables { get; set; }

        /// <summary>Whether the target's external variables behave as the user set them in the project's limits.</summary>
        public bool ExternalVariableBehavior { get; set; }

        /// <summary>The most local variables one screen may hold.</summary>
        public int LocalVariablesPerScreen { get; set; }

        /// <summary>The most local variables the project may hold.</summary>
        public int LocalVariablesInProject { get; set; }

        /// <summary>The most local variables the panel may load at once.</summary>
        public int LocalVariablesLoading { get; set; }

        /// <summary>The most texts a language table may hold.</summary>
        public int LanguageItems { get; set; }

        /// <summary>The most language tables the project may hold.</summary>
        public int LanguageTables { get; set; }

        /// <summary>Whether the number of graphic objects of a screen is checked against its limit.</summary>
        public bool CheckNumberOfGraphicObjects { get; set; }
    }

    public static class ApplicationLimitsExtensions
    {
        /// <summary>The most variables the project may hold: the user's limit where one is set, else the target's.</summary>
        public static int GetVariableMaxLimit(this IApplicationLimits applicationLimits) =>
            (applicationLimits.UserDefinedLimits ?? applicationLimits.DefaultLimits).Variables;

        /// <summary>The most local variables one screen may hold: the user's limit where one is set, else the target's.</summary>
        public static int GetLocalVariablesPerScreenLimit(this IApplicationLimits applicationLimits) =>
            (applicationLimits.UserDefinedLimits ?? applicationLimits.DefaultLimits).LocalVariablesPerScreen;
    }
}
