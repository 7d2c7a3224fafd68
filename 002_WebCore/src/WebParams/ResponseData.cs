using System;
using System.Data;
using WebCore.Utils;

namespace WebCore.WebParams
{
    /// <summary>
    /// Result of one server call: either data or a return value, with ErrorMessage set when the
    /// call failed.
    /// </summary>
    public class ResponseData
    {
        /// <summary>
        /// Delegat volaný při změně erroru
        /// </summary>
        public delegate void RaiseOutput(ResponseData outputs);
        /// <summary>
        /// Raised on every set of ErrorMessage, including a set to null, so subscribers see both
        /// clearing and failure.
        /// </summary>
        public event RaiseOutput OnRaiseOutput;

        private string errorMessage;
        
        /// <summary>
        /// Obsahuje DataSet s výstupem procedury
        /// </summary>
        public DataSet Data { get; set; }

        /// <summary>
        /// Obsahuje návratovou hodnotu procedury a to int nebo text
        /// </summary>
        public object ReturnValue { get; set; }

        /// <summary>
        /// Obsahuje příznak chyby: NULL - chyba není, !NULL - chyba je a v této proměnné je text chyby
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                // Handlers run synchronously inside the setter, so an exception thrown by a
                // handler leaves the setter.
                if (OnRaiseOutput != null) { OnRaiseOutput(this); }
            }
        }

        /// <summary>
        /// Zkratka pro Data.Tables[index]
        /// </summary>
        /// <param name="index">Index tabulky, default 0</param>
        public DataTable GetTable(int index = 0)
        {
            // Throws when Data is null, which happens for every response type other than Data or
            // after a failure.
            return Data.Tables[index];            
        }

        /// <summary>
        /// Vrací příznak zda ResponseData obsahuje chybu. Je zde kontrola ErrorMessage na null a prázdný text.
        /// </summary>
        public static bool HasError(ResponseData output)
        {
            // A null output or a null or empty message both count as no error.
            return output?.ErrorMessage.HasValue() ?? false;
        }
    }
}
