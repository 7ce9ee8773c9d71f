namespace BRASANO.MiviTia.Defines
{
    /// <summary>
    /// Command 호출시 Parameter 이름을 관리한다.
    /// </summary>
    public static class CommandParameterNames
    {
        /// <summary>
        /// Key names for the parameter dictionaries passed when commands are executed.
        /// </summary>
        public const string ExecutorName = "ExecutorName";
        public const string HandleIndex = "HandleIndex";
        public const string ObjectLocation = "ObjectLocation";
        public const string OperationKey = "OperationKey";
        /// <summary>
        /// Callers and handlers must use these exact strings, because the lookups match keys
        /// literally.
        /// </summary>
        public const string ReplacedCommandName = "ReplacedCommandName";

        /// <summary>
        /// 이 명령으로 인해 콘텍스트 메뉴가 활성화 되는지 여부 
        /// </summary>
        public const string IsContextMenuVisible = "IsContextMenuVisible";

        /// <summary>
        /// Carries the mouse behavior state parameter along with a command.
        /// </summary>
        public const string StateParameter = "StateParameter";
    }
}
