// Stand-in for the company-file database (a SQL server that can't be had here): an in-memory store
// of entity objects that the host fills and the program's query repositories read with LINQ.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Security.Licensing;

namespace VALNEVIK.Huxley.CompanyFile
{
    public class InMemoryCompanyFile
    {
        private readonly List<object> _entities = new List<object>();

        public InMemoryCompanyFile Add(params object[] entities)
        {
            _entities.AddRange(entities);
            return this;
        }

        /// <summary>Every stored entity that is a <typeparamref name="T"/>.</summary>
        public IEnumerable<T> Query<T>() => _entities.OfType<T>();
    }

    public class ExecutionContext : IExecutionContext
    {
        public InMemoryCompanyFile CompanyFile { get; set; } = new InMemoryCompanyFile();

        public IHuxleyConfigurationSettings Configuration { get; set; }

        public ICompanyFileLicence Licence { get; set; } = new CompanyFileLicence();

        public Version ApplicationVersion { get; set; }

        public string CurrentUserName { get; set; }

        public Guid LoginSessionId { get; set; }

        public Guid AuthenticationUserId { get; set; }

        public int CurrentUserId { get; set; } = 1;

        public ICulture Culture { get; set; } = new Culture();
    }

    public class Culture : ICulture
    {
        public CultureInfo CultureInfo { get; set; } = CultureInfo.GetCultureInfo("en-AU");
    }

    /// <summary>The licence the host opened the company file with.</summary>
    public class CompanyFileLicence : ICompanyFileLicence
    {
        public IProductProfile ProductProfile { get; set; }

        public Guid? DataFileGuid { get; set; } = Guid.NewGuid();
    }
}
