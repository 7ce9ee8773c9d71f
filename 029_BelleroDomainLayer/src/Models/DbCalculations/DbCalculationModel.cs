/*
 * Holds database and memory size figures as doubles and announces every assignment through
 * PropertyChanged. DbCalculationModel carries the sizes shared by all storage kinds.
 * SRAMCalculationModel adds application, available, excess and SRAM sizes, while the SDCard and
 * USB models add nothing and only give the same figures a distinct type. No value is computed or
 * checked here: callers set each figure, and each setter raises the event with its own property
 * name, even when the new value equals the old one.
 */
using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Models.DbCalculations
{
    class DbCalculationModel : IDbCalculationModel
    {
        /// <summary>
        /// Backing fields; systemSize and dataLoggingLogDbSize are public, so writing them directly
        /// changes the value without raising PropertyChanged.
        /// </summary>
        private double alarmDbSize;
        private double operationLogDbSize;
        public double systemSize;
        public double dataLoggingLogDbSize;
        private double variableDbSize;
        private double totalMemorySize;

        public double AlarmDbSize
        {
            get
            {
                return this.alarmDbSize;
            }
            set
            {
                this.alarmDbSize = value;
                // The name passed must match the property name exactly, because listeners use it
                // to decide which value to re-read; setting AlarmDbSize to 2.5 raises one event
                // carrying "AlarmDbSize".
                this.OnPropertyChanged("AlarmDbSize");
            }
        }

        public double DataLoggingLogDbSize
        {
            get
            {
                return this.dataLoggingLogDbSize;
            }
            set
            {
                this.dataLoggingLogDbSize = value;
                this.OnPropertyChanged("DataLoggingLogDbSize");
            }
        }

        public double OperationLogDbSize
        {
            get
            {
                return this.operationLogDbSize;
            }
            set
            {
                this.operationLogDbSize = value;
                this.OnPropertyChanged("OperationLogDbSize");
            }
        }

        public double SystemSize
        {
            get
            {
                return this.systemSize;
            }
            set
            {
                this.systemSize = value;
                this.OnPropertyChanged("SystemSize");
            }
        }

        public double VariableDbSize
        {
            get
            {
                return this.variableDbSize;
            }
            set
            {
                this.variableDbSize = value;
                this.OnPropertyChanged("VariableDbSize");
            }
        }

        public double TotalMemorySize
        {
            get { return totalMemorySize; }
            set
            {
                totalMemorySize = value;
                OnPropertyChanged("TotalMemorySize");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when at least one handler is attached; with no subscribers a
        /// setter just stores the value.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// SRAMCalculationModel contains properties of memory in SRAM.
    /// </summary>
    internal class SRAMCalculationModel : DbCalculationModel
    {
        /// <summary>
        /// Backing fields for the SRAM-only figures; their setters go through the protected base
        /// helper because a derived class cannot invoke the base class's event directly.
        /// </summary>
        private double applicationSize;
        private double availabelMemorySize;
        private double excessMemorySize;
        private double sram;

        public double ApplicationSize
        {
            get
            {
                return this.applicationSize;
            }
            set
            {
                this.applicationSize = value;
                this.OnPropertyChanged("ApplicationSize");
            }
        }

        public double AvailabelMemorySize
        {
            get
            {
                return this.availabelMemorySize;
            }
            set
            {
                this.availabelMemorySize = value;
                this.OnPropertyChanged("AvailabelMemorySize");
            }
        }

        public double ExcessMemorySize
        {
            get
            {
                return this.excessMemorySize;
            }
            set
            {
                this.excessMemorySize = value;
                this.OnPropertyChanged("ExcessMemorySize");
            }
        }

        public double SRAM
        {
            get
            {
                return this.sram;
            }
            set
            {
                this.sram = value;
                this.OnPropertyChanged("SRAM");
            }
        }
    }

    /// <summary>
    /// SDCardCalculationModel contains properties of memory in SDCard.
    /// </summary>
    internal class SDCardCalculationModel : DbCalculationModel
    {
    }

    /// <summary>
    /// USBCalculationModel contains properties of memory in USB.
    /// </summary>
    internal class USBCalculationModel : DbCalculationModel
    {
    }

}
