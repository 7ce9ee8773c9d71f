/*
 * Supplies predicates over AbstractBlock that decide which blocks a connector accepts; the trigger
 * blocks pass them to Connector constructors. The static constructor fills three type lists once,
 * and these back the type-based predicates. Those predicates match the exact runtime type through
 * GetType, so a subclass of a listed type does not match. The Variable and Constant checks use
 * "is" and do accept subclasses. Each property getter builds and returns a new delegate on every
 * access. Every predicate dereferences its argument, so passing a null block throws.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Bellero.Modules.ScreenDesign.Controls.TOA.Actions;

    /// <summary>
    /// Provides a set of static (Shared in Visual Basic) methods for validating blocks for connector.
    /// </summary>
    public static class BlockValidator
    {
        #region Fields

        /// <summary>
        /// Exact types counted as conditions by ConditionOrVariable, NoConditionValidator and
        /// OnlyConditionValidator.
        /// </summary>
        private static IList<Type> conditionType;
        /// <summary>
        /// Exact types counted as expressions. NotOperator is listed here and is also accepted by
        /// OnlyConditionValidator, so it passes both kinds of check.
        /// </summary>
        private static IList<Type> expressionType;
        /// <summary>
        /// Exact types that NotOperationResultAndIf rejects.
        /// </summary>
        private static IList<Type> notOperationType;

        #endregion Fields

        #region Constructors

        static BlockValidator()
        {
            BlockValidator.conditionType = new List<Type>() { 
                typeof(LogicalConditionOperator),
                typeof(ComparisonOperator)
            };
            BlockValidator.expressionType = new List<Type>() {
                typeof(MathOperator),
                typeof(NotOperator),
                typeof(ExpressionSingle),
                typeof(ExpressionDouble)
            };
            BlockValidator.notOperationType = new List<Type>() {
                typeof(OperationResult),
                typeof(If),
                typeof(IfDo),
                typeof(IfElse),
                typeof(IfElseStatements)
            };
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Accepts the condition types, NotOperator or any Variable. It reuses
        /// OnlyConditionValidator by invoking the delegate that property returns.
        /// </summary>
        public static Func<AbstractBlock, bool> ConditionOrVariable
        {
            get
            {
                return x =>
                {
                    return OnlyConditionValidator(x) || x is Variable;
                };
            }
        }

        /// <summary>
        /// Accepts any Variable, or any block whose exact type is one of the four expression types.
        /// </summary>
        public static Func<AbstractBlock, bool> ExpressionOrVariable
        {
            get
            {
                return x =>
                {
                    return OnlyVariableValidator(x) || expressionType.Contains(x.GetType());
                };
            }
        }

        /// <summary>
        /// Accepts every block whose exact type is not in the condition list, so NotOperator still
        /// passes.
        /// </summary>
        public static Func<AbstractBlock, bool> NoConditionValidator
        {
            get
            {
                return x =>
                {
                    return conditionType.Contains(x.GetType()) ? false : true;
                };
            }
        }

        /// <summary>
        /// Accepts every block whose exact type is not OperationResult or one of the four If
        /// variants.
        /// </summary>
        public static Func<AbstractBlock, bool> NotOperationResultAndIf
        {
            get
            {
                return x =>
                {
                    return notOperationType.Contains(x.GetType()) ? false : true;
                };
            }
        }

        public static Func<AbstractBlock, bool> OnlyConditionValidator
        {
            get
            {
                return x =>
                {
                    return conditionType.Contains(x.GetType()) || x.GetType() == typeof(NotOperator);
                };
            }
        }

        public static Func<AbstractBlock, bool> OnlyConstantValidator
        {
            get
            {
                return x =>
                {
                    return x is Constant;
                };
            }
        }

        /// <summary>
        /// Decides by the block's DataContext rather than its own type, so a block with no
        /// DataContext fails.
        /// </summary>
        public static Func<AbstractBlock, bool> OnlyObjectVariableValidator
        {
            get
            {
                return x =>
                {
                    return x.DataContext is ViewModels.TOA.ScreenObjectVariableBlockViewModel;
                };
            }
        }

        public static Func<AbstractBlock, bool> OnlyVariableValidator
        {
            get
            {
                return x =>
                {
                    return x is Variable;
                };
            }
        }

        /// <summary>
        /// Also decides by DataContext alone. AlarmStatusChangeTrigger uses this for its only
        /// parameter slot.
        /// </summary>
        public static Func<AbstractBlock, bool> OnlyVariableVariableValidator
        {
            get
            {
                return x =>
                {
                    return x.DataContext is ViewModels.TOA.VariableVariableBlockViewModel;
                };
            }
        }

        #endregion Properties
    }
}
