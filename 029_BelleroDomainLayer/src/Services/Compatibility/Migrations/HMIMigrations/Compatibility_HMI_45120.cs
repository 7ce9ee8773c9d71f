/*
 * Ensures the alarm database holds the default system-error definition with Id 148. It looks the
 * entry up in SystemError.Defaults, counts the syserr_definition rows with that msg_id, and
 * inserts one row built from the default's fields when the count is zero. All SQL goes through
 * AlarmDbMigrator from the base class.
 */
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Codeplex.Data;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations
{
    /// <summary>
    /// Represents Compatibility_HMI_45120
    /// </summary>
    class Compatibility_HMI_45120:BaseCompatibilityMigrator, ICompatibilityMigrator
    {

        /// <summary>
        /// Initializes an instance of the <see cref="Compatibility_HMI_45120"/>.
        /// </summary>
        /// <param name="currentProjectCachePath">currentProjectCachePath</param>
        public Compatibility_HMI_45120(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        /// <summary>
        /// Migrate
        /// </summary>
        public void Migrate()
        {
           MigrateSystemError();
        }


        /// <summary>
        /// Migrate System Error
        /// </summary>
        private void MigrateSystemError()
        {
            // If the defaults have no entry with Id 148, nothing is written.
            ISystemError item = SystemError.Defaults.FirstOrDefault(x => x.Id == 148);
            if (item != null)
            {
                // The count check makes reruns harmless, because a second run finds the row and
                // inserts nothing.
                if ((int) this.AlarmDbMigrator.ExecuteScalar("SELECT COUNT(*) FROM syserr_definition WHERE msg_id= " + item.Id) == 0)
                {
                  // The enum values are stored as their integer values in type_id and level_id.
                  int typeselect = (int)item.SystemErrorType;
                  int levelselect = (int)item.Level;
                    // Text fields pass through EscapeSql, which doubles single quotes, so can't is
                    // written as 'can''t' and a null field becomes an empty string; numeric fields
                    // are concatenated as they are.
                    string insert = "INSERT INTO syserr_definition(msg_id, error_code, type_id, level_id, detail_msg, simple_msg, solution) VALUES(" + item.Id + ",'" + EscapeSql(item.ErrorCode) + "'," + typeselect + "," + levelselect + ",'" + EscapeSql(item.DetailMessage) + "','" + EscapeSql(item.SimpleMessage) + "','" + EscapeSql(item.Solution) + "')";
                    this.AlarmDbMigrator.ExecuteNonQuery(insert);
                }
            }
          
            }
        }
    }
