/*
 * Toolbar view model whose single command asks for a new logging group by sending a message
 * through the logging mediator.
 */
using Bellero.Modules.DataLogging.Helpers;
using Prism.Commands;
using Prism.Mvvm;

namespace Bellero.Modules.DataLogging.ViewModels.Explorer
{
    public class LoggingToolBarViewModel : BindableBase
    {
     
        public LoggingToolBarViewModel()
        {
            // No can-execute delegate is given, so the command is always enabled.
            AddLoggingGroupCommand = new DelegateCommand(AddLoggingGroup);

        }

        public DelegateCommand AddLoggingGroupCommand { get; }
 
        private static void AddLoggingGroup() => LoggingConcreteMediator.Send("AddLoggingGroup");     

    }


}
