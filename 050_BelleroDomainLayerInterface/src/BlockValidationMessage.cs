/*
 * Holds the keys of the messages that block validation reports, one string constant per failed
 * check. The values are upper-case keys, not display text, and their prefix shows the kind of
 * result: BUILD_ERROR_MESSAGE_ for errors and BUILD_WARNING_MESSAGE_ for warnings. Two keys at the
 * end do not follow this pattern. As const values they are compiled into callers, so a changed key
 * reaches them only after they are rebuilt.
 */
namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Contract for error messages displayed on block validation
    /// </summary>
    public static class BlockValidationMessage
    {
        #region Public Members

        /// <summary>
        /// Kept apart from ArrayCopyOperatorRightTypeMessage below: this key carries the extra
        /// ISALL part, so the two array copy right-hand type cases give different messages.
        /// </summary>
        public const string ArrayCopyOperatorRightTypeIsAllMessage
            = "BUILD_ERROR_MESSAGE_ARRAYCOPY_ISALL_RIGHTTYPE";

        public const string ArrayCopyOperatorRightTypeMessage = "BUILD_ERROR_MESSAGE_ARRAYCOPY_RIGHTTYPE";

        public const string ArraySetOperatorRightTypeMessage = "BUILD_ERROR_MESSAGE_ARRAYSET_RIGHTTYPE";

        /// <summary>
        /// The blank left and right operator keys are warnings, not errors, as their BUILD_WARNING_
        /// prefix shows.
        /// </summary>
        public const string BlankLeftOperatorMessage = "BUILD_WARNING_MESSAGE_LEFTOPERATOR_BLANK";

        public const string BlankRightOperatorMessage = "BUILD_WARNING_MESSAGE_RIGHTOPERATOR_BLANK";

        public const string BlockForConditionNotConnectedMessage = "BUILD_ERROR_MESSAGE_CONDITIONBLOCK_NOTCONNECTED";

        public const string ChildNotConnectedMessage = "BUILD_ERROR_MESSAGE_NOTCONNECTEDCHILD";

        public const string ColorValueTypeNotMatchMessage = "BUILD_ERROR_MESSAGE_COLORVALUETYPENOTMATCH";

        public const string ConditionTriggerNotSupportedTypeMessage =
            "BUILD_ERROR_MESSAGE_CONDITIONTRIGGER_NOTSUPPORTED_TYPE";

        public const string EnableAllMessage = "BUILD_ERROR_MESSAGE_ENABLEALL";

        public const string GreaterThanMaxMessage = "BUILD_ERROR_MESSAGE_MAX_NUMBER";

        public const string InvalidBlockMessage = "BUILD_ERROR_MESSAGE_INVALIDBLOCK";

        public const string InvalidChildMessage = "BUILD_ERROR_MESSAGE_INVALID_CHILDBLOCK";

        /// <summary>
        /// This key and the next differ only by the TYPE part, and neither member name ends in
        /// Message like the others.
        /// </summary>
        public const string InvalidIndirectElementType = "BUILD_ERROR_MESSAGE_INVALID_INDIRECT_ELEMENT_TYPE";

        public const string InvalidIndirectElement = "BUILD_ERROR_MESSAGE_INVALID_INDIRECT_ELEMENT";

        public const string InvalidLeftOperatorTypeMessage = "BUILD_ERROR_MESSAGE_INVALID_LEFTOPERATORTYPE";

        public const string InvalidRightOperatorTypeMessage = "BUILD_ERROR_MESSAGE_INVALID_RIGHTOPERATORTYPE";

        public const string InvalidTargetMessage = "BUILD_ERROR_MESSAGE_INVALIDTARGET";

        public const string InvalidTypeCombinationMessage = "BUILD_ERROR_MESSAGE_INVALIDTYPECOMBINATION";

        public const string InvalidTypeMessage = "BUILD_ERROR_MESSAGE_INVALIDTYPE";

        public const string InvalidVariableMessage = "BUILD_ERROR_MESSAGE_INVALIDVARIABLE";

        public const string IsVariableFolderMessage = "BUILD_ERROR_MESSAGE_ISVARIABLEFOLDER";

        public const string LaunchApplicationWarningMessage = "BUILD_WARNING_MESSAGE_LAUNCH_APPLICATION";

        public const string LeftTypeNotMatchingMessage = "BUILD_ERROR_MESSAGE_LEFTOPERATOR_NOTTYPEMATCHING";

        public const string LessThanMinMessage = "BUILD_ERROR_MESSAGE_MIN_NUMBER";

        public const string NoColorPropertyMessage = "BUILD_ERROR_MESSAGE_NO_COLOR_PROPERTY";

        public const string NoElseStatementMessage = "BUILD_ERROR_MESSAGE_NOELSESTATEMENT";

        public const string NoIfStatementMessage = "BUILD_ERROR_MESSAGE_NOIFSTATEMENT";

        public const string NoPropertyMessage = "BUILD_ERROR_MESSAGE_NO_PROPERTY";

        public const string ReadOnlyMessage = "BUILD_ERROR_MESSAGE_TARGET_READONLY";

        public const string NotAllowHoverMessage = "BUILD_ERROR_MESSAGE_NOTALLOWHOVER";

        public const string NotArrayTypeMessage = "BUILD_ERROR_MESSAGE_NOTARRAYTYPE";

        /// <summary>
        /// A warning key, while ChildNotConnectedMessage above is an error key, so the two
        /// not-connected cases report at different levels.
        /// </summary>
        public const string NotConnectedMessage = "BUILD_WARNING_MESSAGE_NOTCONNECTED";

        public const string NotSelectedObjectMessage = "BUILD_ERROR_MESSAGE_NOTSELECTEDOBJECT";

        public const string NotSelectedScheduleDateMessage = "BUILD_WARNING_MESSAGE_NOTSELECTED_SCHEDULEDATE";

        public const string NotSelectedScheduleMonthMessage = "BUILD_WARNING_MESSAGE_NOTSELECTED_SCHEDULEMONTH";

        public const string NONETypeErrorMessage = "BUILD_ERROR_MESSAGE_NONETYPE_NOTALLOWED";

        public const string RightTypeNotMatchingMessage = "BUILD_ERROR_MESSAGE_RIGHTOPERATOR_NOTTYPEMATCHING";

        public const string SelectedBrushPropertyTypeNotSolidMessage
            = "BUILD_ERROR_MESSAGE_BRUSHPROPERTYTYPENOTSOLID";

        public const string SelectedColorPropertyTypeNotMatchMessage
            = "BUILD_ERROR_MESSAGE_COLORPROPERTYTYPENOTMATCH";

        /// <summary>
        /// The same mismatch has an error key here and a warning key on the next member, so the
        /// caller picks the severity by picking the constant.
        /// </summary>
        public const string TypeMismatchErrorMessage = "BUILD_ERROR_MESSAGE_TYPEMISMATCH";

        public const string TypeMismatchWarningMessage = "BUILD_WARNING_MESSAGE_TYPEMISMATCH";

        public const string UndefinedSelectionMessage = "BUILD_ERROR_MESSAGE_UNDEFINEDSELECTION";

        /// <summary>
        /// Unlike the other keys, this one mixes case (Validate_Delete_Storage), so a
        /// case-sensitive lookup must use it exactly as written.
        /// </summary>
        public const string ValidateDeleteErrorMessage = "BUILD_ERROR_MESSAGE_Validate_Delete_Storage";

        /// <summary>
        /// The only key without the BUILD_ prefix, so it sits outside the error and warning naming
        /// of the rest.
        /// </summary>
        public const string ValidateStorageErrorMessage = "ERROR_MESSAGE_STORAGE";
        #endregion
    }
}
