using DomainObjects.Devices;

namespace SafetySystemModel
{
    /// <summary>
    /// A family of devices that one plug-in serves.
    /// </summary>
    public abstract class SeriesID
    {
        public abstract uint getID();

        public override bool Equals(object obj)
        {
            SeriesID s = obj as SeriesID;
            return s != null && s.GetType() == GetType() && s.getID() == getID();
        }

        public override int GetHashCode()
        {
            return (int)getID();
        }
    }

    /// <summary>
    /// A device model. Its <see cref="Device.Name"/> names the model, so two model IDs of the same
    /// kind and name are equal.
    /// </summary>
    public abstract class ModelID : Device
    {
        protected ModelID(string name)
        {
            Name = name;
        }

        public abstract SeriesID getSeriesID();

        public override bool Equals(object obj)
        {
            ModelID m = obj as ModelID;
            return m != null && m.GetType() == GetType() && m.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
