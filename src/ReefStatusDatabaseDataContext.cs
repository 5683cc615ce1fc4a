/*
 * LINQ to SQL entity and context classes for log rows in dbo.DataLog and series names in
 * dbo.DataTypes, linked one-to-many by DataLog.Type referencing DataType.Index. Each setter raises
 * PropertyChanging before a real change and PropertyChanged after it, which the DataContext uses
 * to track edits. The DataLog.DataType setter and the DataLogs EntitySet callbacks call each other
 * to keep both ends of the link and the Type key in step. OleDataAccess also uses DataLog as a
 * plain object, filling Time, Value, Type and Controller without any context.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PelneRex.ReefStatus
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DataLog")]
    public class DataLog : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Every SendPropertyChanging call reuses this one instance, whose property name is empty,
        /// so handlers cannot tell from it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _Index;

        private System.DateTime _Time;

        private double _Value;

        private int _Type;

        private short _Controller;

        /// <summary>
        /// Holds the associated DataType once it is loaded or assigned; _Type must equal its Index,
        /// which the Type and DataType setters enforce.
        /// </summary>
        private EntityRef<DataType> _DataType;

        public DataLog()
        {
            this._DataType = default(EntityRef<DataType>);
        }

        /// <summary>
        /// Database-generated identity key; AutoSync.OnInsert copies the generated value back into
        /// _Index after an insert is submitted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Index]", Storage="_Index", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int Index
        {
            get
            {
                return this._Index;
            }
            set
            {
                // Assigning the same value raises no events. Otherwise Changing fires before the
                // field is written, so the context can record the old value.
                if ((this._Index != value))
                {
                    this.SendPropertyChanging();
                    this._Index = value;
                    this.SendPropertyChanged("Index");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Time", DbType="DateTime NOT NULL")]
        public System.DateTime Time
        {
            get
            {
                return this._Time;
            }
            set
            {
                if ((this._Time != value))
                {
                    this.SendPropertyChanging();
                    this._Time = value;
                    this.SendPropertyChanged("Time");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Value", DbType="Float NOT NULL")]
        public double Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                if ((this._Value != value))
                {
                    this.SendPropertyChanging();
                    this._Value = value;
                    this.SendPropertyChanged("Value");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int NOT NULL")]
        public int Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                if ((this._Type != value))
                {
                    // Once the association holds a loaded or assigned DataType, the key can only
                    // change through the DataType property; setting Type directly throws.
                    if (this._DataType.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Controller", DbType="SmallInt NOT NULL")]
        public short Controller
        {
            get
            {
                return this._Controller;
            }
            set
            {
                if ((this._Controller != value))
                {
                    this.SendPropertyChanging();
                    this._Controller = value;
                    this.SendPropertyChanged("Controller");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="DataType_DataLog", Storage="_DataType", ThisKey="Type", OtherKey="Index", IsForeignKey=true)]
        public DataType DataType
        {
            get
            {
                return this._DataType.Entity;
            }
            set
            {
                DataType previousValue = this._DataType.Entity;
                // Runs when the reference changes, and also on the first assignment of a
                // never-loaded reference; assigning null in that case still sets Type to 0 and
                // marks the reference as assigned.
                if (((previousValue != value) 
                            || (this._DataType.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Entity is cleared before Remove because Remove invokes the old type's
                        // detach_DataLogs. That callback sets DataType to null again, and the
                        // nested call finds nothing to change and returns.
                        this._DataType.Entity = null;
                        previousValue.DataLogs.Remove(this);
                    }
                    this._DataType.Entity = value;
                    if ((value != null))
                    {
                        // Entity is already set, so the nested assignment from attach_DataLogs
                        // sees no change and stops. The key is then copied: a DataType with Index
                        // 7 gives Type 7.
                        value.DataLogs.Add(this);
                        this._Type = value.Index;
                    }
                    else
                    {
                        this._Type = default(int);
                    }
                    this.SendPropertyChanged("DataType");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DataTypes")]
    public class DataType : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _Index;

        private string _Type;

        private EntitySet<DataLog> _DataLogs;

        public DataType()
        {
            // The two callbacks run when logs are added to or removed from this set, and they set
            // each log's DataType so the single-valued end follows.
            this._DataLogs = new EntitySet<DataLog>(new Action<DataLog>(this.attach_DataLogs), new Action<DataLog>(this.detach_DataLogs));
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Index]", Storage="_Index", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int Index
        {
            get
            {
                return this._Index;
            }
            set
            {
                if ((this._Index != value))
                {
                    this.SendPropertyChanging();
                    this._Index = value;
                    this.SendPropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// NChar(50) is fixed length, so SQL Server pads stored names with trailing spaces; values
        /// read back may not equal the string written.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="NChar(50) NOT NULL", CanBeNull=false)]
        public string Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                if ((this._Type != value))
                {
                    this.SendPropertyChanging();
                    this._Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="DataType_DataLog", Storage="_DataLogs", ThisKey="Index", OtherKey="Type")]
        public EntitySet<DataLog> DataLogs
        {
            get
            {
                return this._DataLogs;
            }
            set
            {
                // Assign replaces the contents of the existing set rather than the set itself, so
                // the attach and detach callbacks stay in place.
                this._DataLogs.Assign(value);
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises this type's Changing event, then points the log at this type; the DataLog setter
        /// handles the key and back-reference.
        /// </summary>
        private void attach_DataLogs(DataLog entity)
        {
            this.SendPropertyChanging();
            entity.DataType = this;
        }

        private void detach_DataLogs(DataLog entity)
        {
            this.SendPropertyChanging();
            entity.DataType = null;
        }
    }

    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ReefStatus")]
    public class ReefStatusDatabaseDataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// One attribute-based mapping, built from the Table, Column and Association attributes
        /// above, is shared by every context created through the constructors that take no mapping
        /// source.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();
    
        /// <summary>
        /// Uses the application-scoped ReefStatusConnectionString setting as the connection string.
        /// </summary>
        public ReefStatusDatabaseDataContext() : 
                base(global::PelneRex.ReefStatus.Properties.Settings.Default.ReefStatusConnectionString, mappingSource)
        {
        }
        
        public ReefStatusDatabaseDataContext(string connection) : 
                base(connection, mappingSource)
        {
        }
        
        public ReefStatusDatabaseDataContext(System.Data.IDbConnection connection) : 
                base(connection, mappingSource)
        {
        }
        
        public ReefStatusDatabaseDataContext(string connection, MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
        
        public ReefStatusDatabaseDataContext(System.Data.IDbConnection connection, MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
        
        public Table<DataLog> DataLogs
        {
            get
            {
                // GetTable returns the context's table for the entity; queries run when
                // enumerated, and changes are written on SubmitChanges.
                return this.GetTable<DataLog>();
            }
        }
        
        public Table<DataType> DataTypes
        {
            get
            {
                return this.GetTable<DataType>();
            }
        }
    }
}
