/*
 * Shows two values, MCS and Channel, as a text Title by reading two named pseudo-registers through
 * a register cache. Assigning RegisterCache raises PropertyChanged, which the class handles
 * itself: it disposes any existing accessors and builds a new masked accessor for each register
 * from the new cache. Each accessor's TargetModified event rebuilds Title from both values, and
 * setting Title raises PropertyChanged in turn. update() refreshes the accessors on demand, and
 * Dispose drops the cache and disposes both accessors.
 */
using System;
using System.ComponentModel;
using UDENetLib.NetViewSrv;
using CpuWin.CpuViewModel;


namespace CpuWin.Additions
{
    public class CpuWinAdditionGTM : CpuWinAddition, INotifyPropertyChanged, IDisposable
    {
        private string m_Title = string.Empty;
        public CpuWinAdditionGTM()
            : base()
        {
            // The class listens to its own event so that setting RegisterCache rebuilds the
            // register accessors; without this handler a new cache would never create them.
            PropertyChanged += new PropertyChangedEventHandler(This_PropertyChanged);
        }

        public string Title
        {
            get { return m_Title; }
            set
            {
                // Assigning the current title again raises no event.
                if (m_Title != value)
                {
                    m_Title = value;
                    notify_property_changed("Title");
                }
            }
        }

        private CachedRegisterAccess m_RegisterCache;
        public CachedRegisterAccess RegisterCache
        {
            get { return m_RegisterCache; }
            set
            {
                // Assigning the same cache again raises nothing and so does not rebuild or reread
                // the accessors.
                if (m_RegisterCache != value)
                {
                    m_RegisterCache = value;
                    notify_property_changed("RegisterCache");
                }
            }
        }

        /// <summary>
        /// Stays null until a cache is assigned, and becomes null again after release or disposal,
        /// so every use checks for null first.
        /// </summary>
        private MaskedRegisterAccess m_MCS = null;
        private MaskedRegisterAccess m_Channel = null;

        /// <summary>
        /// Skips any accessor not yet created; unlike the reads during creation, exceptions from
        /// these calls are not caught.
        /// </summary>
        public void update()
        {
            if (m_MCS != null)
            {
                m_MCS.update();
            }
            if (m_Channel != null)
            {
                m_Channel.update();
            }
        }

        /************************************************************
        *
        * INotifyPropertyChanged Implementation
        *
        ***********************************************************/
        #region INotifyPropertyChanged Implementation

        private void notify_property_changed(String property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void This_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only RegisterCache does any work here; Title changes fall through to default, so
            // updating the title does not loop back into a rebuild.
            switch (e.PropertyName)
            {
                case "RegisterCache":
                    update_item_register_accessor();
                    break;

                default:
                    break;
            }
        }

        #endregion

        /************************************************************
         *
         * UDENetLib.NetViewSrv.Register Accessor Event Handling
         *
         * handle events from UDENetLib.NetViewSrv.Register accessor
         * objects
         *
         ***********************************************************/
        #region UDENetLib.NetViewSrv.Register Accessor Event Handling

        private void RegisterChanged(Object sender, EventArgs e)
        {
            // A change to either register reformats the whole title from both current values.
            update_title();
        }

        private void update_title()
        {
            if (is_information_valid())
            {
                // For example, MCS 7 and Channel 36 give "MCS: 7  Channel: 36".
                Title = string.Format("MCS: {0:D}  Channel: {1:D}", m_MCS.Value, m_Channel.Value);
            }
            else
            {
                Title = "MCS: ?   Channel: ?";
            }
        }

        private bool is_information_valid()
        {
            if (m_MCS == null)
            {
                return false;
            }

            // A value whose UInt32 cast is all ones counts as unavailable, so the title shows
            // question marks instead of a number.
            if (UInt32.MaxValue == (UInt32)m_MCS.Value)
            {
                return false;
            }

            if (m_Channel == null)
            {
                return false;
            }

            if (UInt32.MaxValue == (UInt32)m_Channel.Value)
            {
                return false;
            }

            return true;
        }

        #endregion


        /************************************************************
         *
         * UDENetLib.NetViewSrv.Register Accessor Management
         *
         * update Register Item accessors
         *
         ***********************************************************/
        #region UDENetLib.NetViewSrv.Register Accessor Management

        private void update_item_register_accessor()
        {
            // Old accessors are released first so their TargetModified handlers are detached
            // before the fields are replaced; a null cache leaves both fields null.
            release_item_register_accessor();
            create_item_register_accessor();
        }

        private void release_item_register_accessor()
        {
            if (m_MCS != null)
            {
                m_MCS.TargetModified -= RegisterChanged;
                m_MCS.Dispose();
                m_MCS = null;
            }
            if (m_Channel != null)
            {
                m_Channel.TargetModified -= RegisterChanged;
                m_Channel.Dispose();
                m_Channel = null;
            }
        }

        private void create_item_register_accessor()
        {
            if (null != m_RegisterCache)
            {
                m_MCS = create_item("UDE_PSEUDO_REGISTER_MCS");
                // A failed first read is ignored so the accessor is still subscribed; Title is not
                // set here and keeps its old text until a TargetModified event arrives.
                try { m_MCS.update(); } catch { }
                m_MCS.TargetModified += RegisterChanged;
                m_Channel = create_item("UDE_PSEUDO_REGISTER_CHANNEL");
                try {  m_Channel.update(); } catch { }
                m_Channel.TargetModified += RegisterChanged;
            }
        }

        private MaskedRegisterAccess create_item(String RegisterName)
        {
            // Each register is requested by name with a width of 32 and wrapped in an
            // ItemRegisterMask32 whose mask arguments are all maximum values.
            return MaskedRegisterAccess.create(m_RegisterCache.create(RegisterName, 32),
                                               new ItemRegisterMask32(32, UInt32.MaxValue, UInt32.MaxValue, UInt64.MaxValue));
        }

        #endregion

        /************************************************************
         *
         * IDisposable Support
         *
         ***********************************************************/
        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any further Dispose call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    dispose_managed();
                }

                dispose_unmanaged();

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        private void dispose_managed()
        {
            // The field is cleared directly instead of through the property, so no PropertyChanged
            // is raised and no accessors are rebuilt during disposal.
            m_RegisterCache = null;

            // The field is cleared before the accessor is disposed, so it is already null while
            // disposal runs.
            MaskedRegisterAccess MCS = m_MCS;
            m_MCS = null;
            if (MCS != null)
            {
                MCS.Dispose();
                MCS = null;
            }

            MaskedRegisterAccess Channel = m_Channel;
            m_Channel = null;
            if (Channel != null)
            {
                Channel.Dispose();
                Channel = null;
            }
        }

        /// <summary>
        /// Holds no cleanup, because the class keeps only managed references.
        /// </summary>
        private void dispose_unmanaged()
        {
        }

        #endregion
    }
}
