/*
 * Holds the parsed reply of the project fetch: ProjectResult is the envelope with a string
 * totalCount, an error flag and text, and the DataRows list, and ProjectBody is one project row.
 * Besides feeding the storing overload of getERP_Project, it is returned whole by the
 * parameterless overload, so callers of that method see it as it came from the JSON.
 */
using System.Collections.Generic;

namespace WyglClass.House
{
    public class ProjectResult
    {

        private string _totalCount;
        private bool _IsError;
        private string _ErrorInfo;
        private List<ProjectBody> _DataRows;
        /// <summary>
        /// String, so deserialization accepts the value whether the service sends it as text or as
        /// a number.
        /// </summary>
        public string totalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
            }
        }
        public bool IsError
        {
            get
            {
                return _IsError;
            }
            set
            {
                _IsError = value;
            }
        }
        public string ErrorInfo
        {
            get
            {
                return _ErrorInfo;
            }
            set
            {
                _ErrorInfo = value;
            }
        }
        public List<ProjectBody> DataRows
        {
            get
            {
                return _DataRows;
            }
            set
            {
                _DataRows = value;
            }
        }
    }

    public class ProjectBody
    {
        private string _pk_myprojectid;
        private string _pk_mycorp;
        private string _projectcode;
        private string _projectname;
        private string _timestamp;
        /// <summary>
        /// pk_myprojectid is the project's key; building and room rows carry a field of the same
        /// name, and getERP_Building takes a comma-separated list of these keys.
        /// </summary>
        public string pk_myprojectid
        {
            get
            {
                return _pk_myprojectid;
            }
            set
            {
                _pk_myprojectid = value;
            }
        }
        public string pk_mycorp
        {
            get
            {
                return _pk_mycorp;
            }
            set
            {
                _pk_mycorp = value;
            }
        }
        public string projectcode
        {
            get
            {
                return _projectcode;
            }
            set
            {
                _projectcode = value;
            }
        }
        public string projectname
        {
            get
            {
                return _projectname;
            }
            set
            {
                _projectname = value;
            }
        }
        public string timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }
    }
}
