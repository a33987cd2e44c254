/*
 * Reads and maintains departments and the DepartmentUser link rows that tie users to them, all
 * through the shared DataEntities context. Reads query that context through LINQ or raw SQL.
 * Writes add or delete one row and call SaveChanges straight away, so each change is saved on its
 * own. A user can be linked to several departments, and a department to several users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring
{

    public partial class DataLayer : IDisposable
    {


        /// <summary>
        /// Returns true if the given departmentId exists in the database.
        /// </summary>
        /// <param name="departmentId"></param>
        /// <returns></returns>
        public bool DepartmentExists(Guid departmentId)
        {
            return DataEntities.Departments.Where(c => c.DepartmentId == departmentId).Any();
        }


        /// <summary>
        /// Checks whether any department other than the given departmentId bears the given name.
        /// This is used as an contraint check database-wise, to ensure unique parameters where needed.
        /// </summary>
        public bool DoesDepartmentNameExist(string name, Guid exceptedId)
        {
            // Both sides are trimmed, so "Ward A " and "Ward A" count as the same name. Passing a
            // department's own id as exceptedId lets a rename keep its current name without
            // reporting a clash.
            return DataEntities.Departments.Where(c => c.Name.Trim() == name.Trim() && c.DepartmentId != exceptedId).Any();
        }


        /// <summary>
        /// GetDefaultDepartmentId scans this list, so it returns the first match in name order.
        /// </summary>
        public List<Department> GetAllDepartments()
        {
            return DataEntities.Departments.OrderBy(c => c.Name).ToList();
        }

        /// <summary>
        /// Returns the department with the given <paramref name="departmentId"/>.
        /// </summary>
        public Department GetDepartmentById(Guid departmentId)
        {
            // First throws when no department has this id; DepartmentExists can be checked
            // beforehand.
            return DataEntities.Departments.Where(c => c.DepartmentId == departmentId).First();
        }

        public List<Department> GetDepartmentsByUserId(Guid userId)
        {
            // Follows the user's link rows to their departments, sorted by department name; a user
            // without links gets an empty list.
            return DataEntities.DepartmentUsers.Where(c => c.UserId == userId).OrderBy(c => c.Department.Name).Select(c => c.Department).ToList();
        }


        /// <summary>
        /// Returns a list of all Department objects from the database, ordered by name.
        /// </summary>
        public List<Department> GetDepartments()
        {
            // Returns the same rows in the same order as GetAllDepartments, but through a raw
            // store query instead of LINQ.
            String sql = @"SELECT * FROM Department d order by d.Name asc";
            return DataEntities.ExecuteStoreQuery<Department>(sql).ToList();
        }
        public Guid GetDefaultDepartmentId()
        {
            // Looks up the default-department name in eight cultures, so a default department
            // created under any of them is recognized. Example: a database set up in French holds
            // the fr-FR name, which equals nameFR.
            String nameDE = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("de-DE"));
            String nameUS = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("en-US"));
            String nameFR = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("fr-FR"));
            String nameIT = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("it-IT"));
            String nameDK = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("da-DK"));
            String nameNO = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("nb-NO"));
            String nameSE = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("sv-SE"));
            String nameES = StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new System.Globalization.CultureInfo("es-ES"));
            foreach (var department in GetAllDepartments())
            {
                // The comparison is exact and case-sensitive, so a renamed default department is
                // no longer found.
                if (department.Name == nameDE || department.Name == nameUS || department.Name == nameFR || department.Name == nameIT || department.Name == nameDK || department.Name == nameNO || department.Name == nameSE || department.Name == nameES)
                    return department.DepartmentId;
            }
            // Guid.Empty tells the caller that no department carries any of the eight names.
            return Guid.Empty;
        }

        public List<User> GetUsersByDepartmentId(Guid departmentId)
        {
            return DataEntities.DepartmentUsers.Where(c => c.DepartmentId == departmentId).Select(c => c.User).ToList();
        }

        public void AddUserToDepartment(Guid userid, Guid departmentId)
        {
            // Inserts only when the pair is not linked yet, so repeated calls still leave a single
            // link row.
            if (!DataEntities.DepartmentUsers.Where(c => c.DepartmentId == departmentId && c.UserId == userid).Any())
            {
                DataEntities.AddToDepartmentUsers(new DepartmentUser()
                {
                    DepartmentUserId = Guid.NewGuid(),
                    DepartmentId = departmentId,
                    UserId = userid
                });
                DataEntities.SaveChanges();
            }
        }

        public void RemoveUserFromDepartment(Guid userid, Guid departmentId)
        {
            IQueryable<DepartmentUser> departmentusers = DataEntities.DepartmentUsers.Where(c => c.DepartmentId == departmentId && c.UserId == userid);
            // Does nothing when the pair is not linked; otherwise it deletes the first matching
            // link row.
            if (departmentusers.Any())
            {
                DataEntities.DepartmentUsers.DeleteObject(departmentusers.First());
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes a user by its id.
        /// </summary>
        /// <param name="userId"></param>
        public void DeleteUser(Guid userId)
        {
            // GetUserByUserId uses First, so an unknown id throws before anything is deleted.
            DataEntities.DeleteObject(GetUserByUserId(userId));
            DataEntities.SaveChanges();
        }


    }
}
