namespace WPT_CommunicationComponent
{
    /// <summary>
    /// Define Communication service Output parameters
    /// </summary>
    public class CommunicationOutput
    {
        /// <summary>
        /// Shared result type: e-mail sending fills only ReturnCode and ReturnMessage, while
        /// FileContent and FileName carry file transfer results.
        /// </summary>
        private byte[] fileContent;
        private string returnCode;
        private string returnMessage;
        private string detailedDescription;
        private string fileName;
        
        /// <summary>
        /// File Content Property
        /// </summary>
        public byte[] FileContent
        {
            set { fileContent = value; }
            get { return fileContent; }
        }

        /// <summary>
        /// Return Code Property
        /// </summary>
        public string ReturnCode
        {
            set { returnCode = value; }
            // Holds one of the CommunicationCommon RETURN_CODE constants: "000" success, "001"
            // validation failure, "002" exception.
            get { return returnCode; }
        }

        /// <summary>
        /// Return Message Property
        /// </summary>
        public string ReturnMessage
        {
            set { returnMessage = value; }
            get { return returnMessage; }
        }

        /// <summary>
        /// File Name Property
        /// </summary>
        public string FileName
        {
            set { fileName = value; }
            get { return fileName; }
        }
        
        /// <summary>
        /// Return Detailed Description Property
        /// </summary>
        public string DetailedDescription
        {
            set { detailedDescription = value; }
            get { return detailedDescription; }
        }
        
    }
}
