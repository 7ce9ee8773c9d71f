/*
 * Asks the project's driver service for data validation errors and closes the project when any are
 * reported.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	public class ProjectDataValidation
	{
		private IProjectService _projectService;


		public ProjectDataValidation(IProjectService projectService)
		{
			_projectService = projectService;
		}

		public List<string> GetDataValidationErrors()
		{
			List<string> data = new List<string>();
			// With no driver service an empty list is returned and the project stays open.
			if (_projectService.DriverService != null)
			{
				data = _projectService.DriverService.GetDataInvalidErrors();
				if (data.Any())
				{
					_projectService.Close();
				}
			}
			
			return data;
		}
	}
}
