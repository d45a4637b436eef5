/*
 * Three event payloads for adding, editing and removing a zone in the protected area, each
 * carrying only a zone index. They share one shape and differ only in type, so a handler can tell
 * the action from the argument type.
 */
namespace SG4E.ViewModels
{
    using System;

    public class ProtectedAreaAddZoneEventArgs : EventArgs
    {
        protected int _zoneIndex;

        /// <summary>
        /// The index is fixed at construction and exposed read-only through ZoneIndex.
        /// </summary>
        public ProtectedAreaAddZoneEventArgs(int _zoneIndex)
        {
            this._zoneIndex = _zoneIndex;
        }

        public int ZoneIndex
        {
            get
            {
                return this._zoneIndex;
            }
        }
    }

    public class ProtectedAreaEditZoneEventArgs : EventArgs
    {
        protected int _zoneIndex;

        public ProtectedAreaEditZoneEventArgs(int _zoneIndex)
        {
            this._zoneIndex = _zoneIndex;
        }

        public int ZoneIndex
        {
            get
            {
                return this._zoneIndex;
            }
        }
    }

    public class ProtectedAreaRemoveZoneEventArgs : EventArgs
    {
        protected int _zoneIndex;

        public ProtectedAreaRemoveZoneEventArgs(int _zoneIndex)
        {
            this._zoneIndex = _zoneIndex;
        }

        public int ZoneIndex
        {
            get
            {
                return this._zoneIndex;
            }
        }
    }
}
