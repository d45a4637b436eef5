using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SafetySystemModel;

namespace SafetyManagers.UserManager
{
    /// <summary>
    /// <see cref="UserManager"/> class.
    /// The three built-in users, one per role, and the logged-in one. The passwords are kept in the
    /// plain file Users.txt beside the program, one "ROLE=password" line per user.
    /// </summary>
    public class UserManager
    {
        private static readonly UserManager instance = new UserManager();
        private readonly string usersFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users.txt");
        private readonly Dictionary<UserType, string> passwords = new Dictionary<UserType, string>();

        private UserManager()
        {
            foreach (string line in File.ReadAllLines(usersFilePath).Where(l => l.Contains("=")))
            {
                int separator = line.IndexOf('=');
                passwords[(UserType)Enum.Parse(typeof(UserType), line.Substring(0, separator))] = line.Substring(separator + 1);
            }
            Users = new List<User> { new User(UserType.MANUFACTURER), new User(UserType.INTEGRATOR), new User(UserType.MAINTAINER) };
        }

        public static UserManager Instance
        {
            get { return instance; }
        }

        public List<User> Users { get; private set; }

        public User CurrentUser { get; private set; }

        public bool HasCurrentUser
        {
            get { return CurrentUser != null; }
        }

        /// <summary>
        /// Logs the user in.
        /// </summary>
        /// <exception cref="UserPasswordNotValidException">The password is not the user's.</exception>
        public void UserLogin(User user, string password)
        {
            if (passwords[user.getUserType()] != password)
            {
                throw new UserPasswordNotValidException();
            }
            CurrentUser = user;
        }

        /// <summary>
        /// Gives the user a new password, on the current user's password, and saves the users file.
        /// </summary>
        /// <exception cref="UserPasswordNotValidException">The current password is not the current user's.</exception>
        /// <exception cref="NewUserPasswordNotValidException">The new password is empty.</exception>
        public void ChangePassword(User user, string newPassword, string currentPassword)
        {
            if (passwords[CurrentUser.getUserType()] != currentPassword)
            {
                throw new UserPasswordNotValidException();
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new NewUserPasswordNotValidException();
            }
            passwords[user.getUserType()] = newPassword;
            File.WriteAllLines(usersFilePath, passwords.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// The password given is not the user's.
    /// </summary>
    public class UserPasswordNotValidException : Exception
    {
        public UserPasswordNotValidException() { }
    }

    /// <summary>
    /// The new password cannot be used.
    /// </summary>
    public class NewUserPasswordNotValidException : Exception
    {
        public NewUserPasswordNotValidException() { }
    }
}
