/*
 * Creates, updates and deletes application users and syncs their department memberships and admin
 * flag from a list of directory group names. All work goes through one DataLayer: direct edits are
 * saved through its DataEntities, and membership and user creation go through logical commands.
 * The local administrator is treated specially: it is never recreated, never removed from
 * departments and always stays admin. Dispose disposes the DataLayer, including one passed in by
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using System.DirectoryServices.AccountManagement;

namespace ZalneZa.MobilityMonitoring.UsrManagement
{
    public class UserManagement : IDisposable
    {
        protected DataLayer _dal;
        public UserManagement()
        {
            _dal = new DataLayer();
        }
        public UserManagement(DataLayer dal)
        {
            _dal = dal;
            // A null DataLayer falls back to a new one, so _dal is never null after construction.
            if (_dal == null)
                _dal = new DataLayer();
        }

        /// <summary>
        /// Ownership: the DataLayer is disposed here even when the caller supplied it, so it must
        /// not be used after this call.
        /// </summary>
        public void Dispose()
        {
            _dal.Dispose();
        }

        public User InsertUser(string usrName, bool isAdmin, bool isAdUser, string password = "")
        {
            // The match is case-insensitive, so "ADMIN" and "admin" both return the local
            // administrator object unchanged.
            if (_dal.LocalAdministratorUser.UserName.ToLower() == usrName.ToLower())
                return _dal.LocalAdministratorUser;

            User usr = null;
            try
            {
                // An existing user keeps its password and only has its two flags set on the
                // returned object. Any exception from the lookup leads to the create branch.
                usr = _dal.GetUserByName(usrName);
                usr.FromActiveDirectory = isAdUser;
                usr.IsAdmin = isAdmin;
            }
            catch (Exception)
            {
                // A new user gets the hashed password and takes its display and import defaults
                // from the current settings and the administrator's culture.
                var hashedPassword = Configuration.HashPassword(password);
                usr = new User { UserId = Guid.NewGuid(), UserName = usrName, Password = hashedPassword, Activated = true, IsAdmin = isAdmin, FromActiveDirectory = isAdUser, ClearUsbStickAfterImportDefault = _dal.Settings.ClearUsbStickAfterImportDefault, Culture = _dal.AdministratorCulture, DisplayStartHour = _dal.Settings.DisplayStartHour, DisplayTimeSpan = _dal.Settings.DisplayTimeSpan, InitialPdfSaveDirectory = _dal.Settings.InitialPdfSaveDirectory, ShowSmallChangeOfPosition = _dal.Settings.ShowSmallChangeOfPosition };
                var createNewUserCommand = new CreateNewUserCommand();
                createNewUserCommand.Execute(usr);
            }
            return usr;
        }

        /// <summary>
        /// Updates the departments of a user based on query the ad departments.
        /// </summary>
        /// <param name="user"></param>
        public void UpdateUsersDepartmentsBasedOnGroupNames(User user, List<string> groups)
        {
            var addUserToDepartmentCommand = new AddUserToDepartmentCommand();
            var removeUserFromDepartmentCommand = new RemoveUserFromDepartmentCommand();

            var departmentsFromDal = _dal.GetAllDepartments();
            foreach (var department in departmentsFromDal)
            {
                // Names are compared exactly and case-sensitively. For example, with groups
                // ["Sales"] and departments Sales and HR, the user is added to Sales and removed
                // from HR.
                var groupName = groups.Where(g => g == department.ActiveDirectoryGroupName).FirstOrDefault();
                if (groupName != null)
                {
                    // Add user to Department:             
                    var parameter = new AddUserToDepartmentCommandParameter { UserId = user.UserId, DepartmentId = department.DepartmentId };
                    addUserToDepartmentCommand.Execute(parameter);
                }
                else
                {
                    // Remove user from department
                    if (user == _dal.LocalAdministratorUser)
                        continue;

                    var parameter = new RemoveUserFromDepartmentCommandParameter { UserId = user.UserId, DepartmentId = department.DepartmentId };
                    removeUserFromDepartmentCommand.Execute(parameter);
                }
            }
        }       

        /// <summary>
        /// Updates the admin state of a user based on query the ad departments.
        /// </summary>
        /// <param name="user"></param>
        public void UpdateUsersAdminStateBasedOnGroupNames(User user, List<string> groups, string adminGroupName)
        {
            // The user is reloaded through this DataLayer so the flag change is tracked by the
            // context that SaveChanges saves.
            user = _dal.GetUserByUserId(user.UserId);

            if (user == _dal.LocalAdministratorUser)
            {
                user.IsAdmin = true;
            }
            else
            {
                // Admin only if one group name equals adminGroupName exactly; an empty list makes
                // the user a non-admin.
                if (groups.FindIndex(g => g == adminGroupName) >= 0)
                {
                    user.IsAdmin = true;
                }
                else
                {
                    user.IsAdmin = false;
                }
            }

            _dal.DataEntities.SaveChanges();
        }

        public void SetUsersAdminState(User user, bool isAdmin)
        {
            user.IsAdmin = isAdmin;
            // Saves only if the user object is tracked by this DataLayer's context.
            _dal.DataEntities.SaveChanges();
        }

        public void deleteUser(User toRemove)
        {
            // Memberships are removed first so that no department membership refers to the user
            // when its row is deleted.
            List<Department> departments = _dal.GetDepartmentsByUserId(toRemove.UserId);
            var removeUserFromDepartmentCommand = new RemoveUserFromDepartmentCommand();
            foreach(Department dep in departments)
            {
                var parameter = new RemoveUserFromDepartmentCommandParameter { UserId = toRemove.UserId, DepartmentId = dep.DepartmentId };
                removeUserFromDepartmentCommand.Execute(parameter);
            }

            _dal.DataEntities.Users.DeleteObject(toRemove);
            _dal.DataEntities.SaveChanges();
        }

        public DataLayer getDAL()
        {
            return _dal;
        }
    }
}
