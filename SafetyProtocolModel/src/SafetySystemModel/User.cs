using System.Collections.Generic;

namespace SafetySystemModel
{
    /// <summary>
    /// The roles, with the codes the devices store for the user who programmed them.
    /// </summary>
    public enum UserType
    {
        MANUFACTURER = 10,
        INTEGRATOR = 20,
        MAINTAINER = 30
    }

    /// <summary>
    /// A user of the program, known by role. Manufacturer and integrator may run every device
    /// command; the maintainer may only monitor.
    /// </summary>
    public class User
    {
        private UserType userType;

        public User(UserType userType)
        {
            this.userType = userType;
        }

        public UserType getUserType()
        {
            return userType;
        }

        private bool CanCommandDevice
        {
            get { return userType == UserType.MANUFACTURER || userType == UserType.INTEGRATOR; }
        }

        public bool CanEditDeviceSettings { get { return CanCommandDevice; } }

        public bool CanViewLog { get { return CanCommandDevice; } }

        public bool CanViewReports { get { return CanCommandDevice; } }

        public bool CanMonitor { get { return true; } }

        /// <summary>
        /// The users whose password this user may change: its own role and the roles below it.
        /// </summary>
        public List<User> ManageableUsers
        {
            get
            {
                List<User> users = new List<User>();
                foreach (UserType t in new[] { UserType.MANUFACTURER, UserType.INTEGRATOR, UserType.MAINTAINER })
                {
                    if (t >= userType)
                    {
                        users.Add(new User(t));
                    }
                }
                return users;
            }
        }

        public override bool Equals(object obj)
        {
            User u = obj as User;
            return u != null && userType == u.userType;
        }

        public override int GetHashCode()
        {
            return (int)userType;
        }

        public override string ToString()
        {
            return userType.ToString();
        }
    }
}
