using System.Net;

namespace ElvoTor.RestUtils
{
    /// <summary>
    /// Outcome of a REST call: the HTTP status code of the answer and the data it carried.
    /// </summary>
    public class RestResult<T>
    {
        #region Initialization

        public RestResult(HttpStatusCode statusCode, T data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Status code of the answer; 0 when no answer came.
        /// </summary>
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Data of the answer; the default of T when the call failed.
        /// </summary>
        public T Data { get; }

        #endregion

        #region Methods

        /// <summary>
        /// True when the call was answered with 200 OK.
        /// </summary>
        public bool IsOK()
        {
            return StatusCode == HttpStatusCode.OK;
        }

        #endregion
    }
}
