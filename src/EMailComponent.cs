using System;
using System.IO;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Net;
using System.Configuration;
using IXROTIX.CommonComponent;

namespace WPT_CommunicationComponent
{
    /// <summary>
    /// Define EMail service Input parameters
    /// </summary>
    public class EMailInput
    {
        //Mail Server
        private string mailServer;
        //Mail From
        private string mailFrom;
        //Mail To
        private string mailTo;
        //Mail CC
        private string mailCC;
        //Mail Subject
        private string mailSubject;
        //Mail Body
        private string mailBody;
        //Attachment File Name        
        private string[] fileName;
        //Mail Priority
        private MailPriority priority;
        //HTML Flag
        private bool htmlFlag;
        //FilestreamContents as byte array
        private Byte[][] attachmentContent;


        /// <summary>
        /// Mail Server Property
        /// </summary>
        public string MailServer
        {
            //Mail Server
            set { mailServer = value; }
            get { return mailServer; }
        }

        /// <summary>
        /// Mail From Property
        /// </summary>
        public string MailFrom 
        {
            //Mail From
            set { mailFrom = value; }
            get { return mailFrom; }
        }

        /// <summary>
        /// Mail To Property
        /// </summary>
        public string MailTo 
        {
            //Mail To
            set { mailTo = value; }
            get { return mailTo; }
        }

        /// <summary>
        /// Mail CC Property
        /// </summary>
        public string MailCC 
        {
            //Mail CC
            set { mailCC = value; }
            get { return mailCC; }
        }

        /// <summary>
        /// Mail Subject Property
        /// </summary>
        public string MailSubject 
        {
            //Mail Subject
            set { mailSubject = value; }
            get { return mailSubject; }
        }

        /// <summary>
        /// Mail Body Property
        /// </summary>
        public string MailBody 
        {
            //Mail Body
            set { mailBody = value; }
            get { return mailBody; }
        }

        public string[] FileName
        {
            set { fileName = value; }
            get { return fileName; }
        }

        /// <summary>
        /// Mail HTML Flag Property
        /// </summary>

        public bool HTMLFlag
        {
            set { htmlFlag = value; }
            get { return htmlFlag; }
        }

        /// <summary>
        /// Mail Priority Property
        /// </summary>
        public MailPriority Priority 
        {
            //Mail Priority
            set { priority = value; }
            get { return priority; }
        }

        /// <summary>
        /// Attachment Content Property
        /// </summary>
        public byte[][] AttachmentContent
        {
            //FileStream
            set { attachmentContent = value; }
            get { return attachmentContent; }
        }

    }

    /// <summary>
    /// EMail Component - Receiving EMail input from application layer
    ///                   and sending mails.
    /// </summary>
    public class EMailComponent : EMailInput
    {
        //Declaring Log Instance
        LogUtility AppLog = new LogUtility();

        //Declaring Communication Instance
        CommunicationOutput objCommunicationOutput = new CommunicationOutput();

        /// <summary>
        /// Function to send Email with attachment
        /// </summary>
        /// <returns></returns>
        public CommunicationOutput SendEMail()
        {
            //Declaring Temporary variables
            string filePath = null; 
            // Declared outside the try so the finally block can see them; every exit path,
            // success, validation failure or exception, reaches that finally.
            MailMessage msgMail = null;
            SmtpClient smtpMail = null;

            //Bug ID-11393
            MailBody = MailBody + "\n\n";

            //Logging Process Starts
            LogUtility.LogMessage("COMMUNICATION : EMailComponent : CommunicationOutput", CommunicationCommon.EMAIL_SEND_001, LogUtility.LogLevel.HIGH);
           
            // Input is logged before validation, so even rejected requests leave a record of what
            // was supplied, including the body with its two appended newlines.
            LogInputData();

            try
            {

                //Validate Inputs
                if (!ValidateData())
                {
                    // On validation failure ValidateData has already filled ReturnCode and
                    // ReturnMessage with the last failing check, so no SMTP work is attempted and
                    // that result is returned as is.
                    LogUtility.LogMessage("COMMUNICATION : EMailComponent : CommunicationOutput", "EMAIL VALIDATION FAILED", LogUtility.LogLevel.MEDIUM);
                    LogOutputData();

                    return objCommunicationOutput;
                }
                LogUtility.LogMessage("COMMUNICATION : EMailComponent : CommunicationOutput", CommunicationCommon.EMAIL_SEND_002, LogUtility.LogLevel.HIGH);

                //Creating the Message Instance
                msgMail = new MailMessage(MailFrom, MailTo, MailSubject, MailBody);               

                //Bind CC Adresses
                if (MailCC != null && MailCC != string.Empty)
                {
                    // MailCC goes to CC.Add as one string; ValidateData only accepts it when the
                    // whole string matches IsEmail, so a comma-separated CC list is rejected
                    // before reaching here.
                    msgMail.CC.Add(MailCC);
                }

                //Check for HTML Content
                msgMail.IsBodyHtml = HTMLFlag;

                //Assing Email Priority
                if (Priority.Equals(null))
                {
                    //If Priority is blank default it to 'Normal'
                    msgMail.Priority = MailPriority.Normal;
                }
                else
                {
                    // A MailPriority enum value can never equal null, so the Normal branch above
                    // is never taken; an unset Priority is already Normal because it is the enum's
                    // zero value.
                    msgMail.Priority = Priority;
                }

                //Attaching Files to Mail
                LogUtility.LogMessage("COMMUNICATION : EMailComponent : CommunicationOutput", "ATTACHMENT CREATION STARTED", LogUtility.LogLevel.MEDIUM);
                // Attachments are driven by AttachmentContent's length, so FileName must have at
                // least as many entries in the same order, or indexing FileName throws and the
                // send fails.
                if (AttachmentContent != null)
                {
                    for (int iAttCount = 0; iAttCount < AttachmentContent.Length; iAttCount++)
                    {
                        // GetAttachmentPath returns null when the name escapes the configured
                        // attachment folder or cannot be resolved, so a name such as "..\x.txt"
                        // stops the whole send.
                        filePath = GetAttachmentPath(FileName[iAttCount]);
                        if (filePath == null)
                        {
                            throw new ArgumentException("INVALID ATTACHMENT FILE NAME : " + FileName[iAttCount]);
                        }
                        LogUtility.LogMessage("Test Log", AttachmentContent[iAttCount].ToString(), LogUtility.LogLevel.HIGH);
                        
                        //Saving the Attachment content to the Temp Location
                        FileStream objFile;
                        // FileMode.Create overwrites any file already at that path, so two sends
                        // using the same file name at the same moment can clobber each other's
                        // content.
                        objFile = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                        objFile.Write(AttachmentContent[iAttCount], 0, AttachmentContent[iAttCount].Length);
                        objFile.Flush();
                        // The stream must be closed before the Attachment opens the file by path.
                        objFile.Close();

                        //Attach the Created file Name to the Mail Message
                        msgMail.Attachments.Add(new Attachment(filePath));

                        LogUtility.LogMessage("EMAIL SERVICE:SEND MAIL", "UPLOADED FILE #" + (iAttCount + 1) + " -- FILE NAME : " + FileName[iAttCount], LogUtility.LogLevel.MEDIUM);
                    }
                }
                LogUtility.LogMessage("COMMUNICATION : EMailComponent : CommunicationOutput", CommunicationCommon.EMAIL_SEND_003, LogUtility.LogLevel.HIGH);

                //Creating MailServer instance and assigning the Authentication User name and Password
                smtpMail = new SmtpClient();
                // The host comes from the caller's MailServer value; port and other settings are
                // left at the SmtpClient defaults.
                smtpMail.Host = MailServer;
                smtpMail.Credentials = new NetworkCredential("<SMTP_USER>", "<SMTP_PASSWORD>");

                //Mail Send method Call
                smtpMail.Send(msgMail);

                //Fill Output Values
                objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_SUCCESS;
                objCommunicationOutput.ReturnMessage = "EMAIL SUCESSFULLY SENT";
                
                //Logging Process Starts
                LogOutputData();
                LogUtility.LogMessage("COMMUNICATION : EMailComponent : CommunicationOutput", CommunicationCommon.EMAIL_SEND_004 + Environment.NewLine + Environment.NewLine + CommunicationCommon.SEPERATOR + Environment.NewLine, LogUtility.LogLevel.HIGH);

                return objCommunicationOutput;
            }

            catch (Exception objExp)
            {
                //Prepare Error Output
                objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_EXCEPTION;
                // Any exception, including the invalid-attachment ArgumentException above, is
                // turned into RETURN_CODE_EXCEPTION with its message instead of reaching the
                // caller.
                objCommunicationOutput.ReturnMessage = objExp.Message.ToString();

                //Log Exception
                LogUtility.LogException("COMMUNICATION : EMailComponent : CommunicationOutput", "FAILED : " + objExp.Message.ToString(), LogUtility.LogLevel.HIGH, objExp, null);

                //Logging Process Ends
                LogOutputData();

                return objCommunicationOutput;
            }
            finally
            {
                //Destroying Instances; disposing the attachments closes their files, which not
                //every runtime's MailMessage.Dispose does
                if (msgMail != null)
                {
                    msgMail.Attachments.Dispose();
                    msgMail.Dispose();
                }
                if (smtpMail != null)
                {
                    smtpMail.Dispose();
                }
                msgMail = null;
                smtpMail = null;

                //Deleting Created File from Attachement path
                if (FileName != null)
                {
                    // Cleanup walks FileName, not AttachmentContent, so it runs even when no
                    // attachment was written; DeleteFile skips paths that do not exist.
                    for (int iAttCount = 0; iAttCount < FileName.Length; iAttCount++)
                    {

                        // The path is rebuilt with the same rule used when writing, so only files
                        // inside the attachment folder are ever deleted.
                        filePath = GetAttachmentPath(FileName[iAttCount]);
                        if (filePath != null)
                        {
                            DeleteFile(filePath);
                        }
                    }
                }
            }
        }

        //Build the full path of an attachment inside the configured attachment folder.
        //Returns null when the name does not resolve to a file inside that folder.
        private string GetAttachmentPath(string strFileName)
        {
            try
            {
                // The trailing backslash makes the configured folder act as a directory prefix,
                // e.g. "C:\Att" plus "a.pdf" gives "C:\Att\a.pdf" rather than "C:\Atta.pdf".
                string basePath = ConfigurationSettings.AppSettings.Get("AttachmentPath") + "\\";
                string fullBase = Path.GetFullPath(basePath);
                // GetFullPath can keep or drop the trailing separator, so it is forced on to make
                // the prefix test below match whole folder names only; "C:\Att\" does not prefix
                // "C:\Attic\x".
                if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fullBase = fullBase + Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(basePath + strFileName);
                // A name that resolves to the folder itself has a path no longer than the base and
                // is refused, as is anything outside it; the comparison ignores case to match
                // Windows paths.
                if (fullPath.Length <= fullBase.Length || !fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                return fullPath;
            }
            catch (Exception)
            {
                // Invalid path characters, a missing setting or similar failures all map to null
                // so callers handle them the same way as an out-of-folder name.
                return null;
            }
        }

        //Delete the File from the Upload path after Sending the mail.
        private void DeleteFile(string strFilePath)
        {
            try
            {
                //Delete the File
                if (System.IO.File.Exists(strFilePath))
                {
                    // Errors while deleting are swallowed so cleanup in SendEMail's finally block
                    // never replaces the send result.
                    System.IO.File.Delete(strFilePath);
                }
            }
            catch (Exception)
            {               

            }
        }

        /// <summary>
        /// Function to validate Email address
        /// </summary>
        /// <param name="inputEmail"></param>
        /// <returns></returns>
        private bool IsEmail(string inputEmail)
        {
            //Declaring a Regular Expression for Email ID
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" + @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))" + @"([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$";

            //Instantiating the Regex class with the Expression
            Regex objRegex = new Regex(strRegex);

            //Performing Match operation with the Expression
            if (objRegex.IsMatch(inputEmail)) 
            { 
                // The pattern accepts one address only: a local part of letters, digits, "_", "-"
                // or "."; then either dotted labels ending in a suffix of 2 or more letters, or a
                // bracketed dotted IP form.
                return true; 
            }
            else 
            { 
                return false; 
            }
        }

        /// <summary>
        /// Function to validate input data
        /// </summary>
        /// <returns></returns>
        private bool ValidateData()
        {
            //Declaring local variables
            bool validateFlag = true;
            string[] mailIDArray = null;
            Char[] seperator = new Char[1];
            // MailTo may hold several addresses separated by commas; no spaces are allowed around
            // them because each piece must match IsEmail exactly.
            seperator[0] = Char.Parse(",");

            //Validating Sender Email ID
            if (MailFrom == null || MailFrom == String.Empty || MailFrom == "")
            {
                //MailIDFrom is Empty
                objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_FAILED;
                objCommunicationOutput.ReturnMessage = "SENDER EMAILID CANNOT BE EMPTY";
                validateFlag = false;
                
                LogUtility.LogMessage("COMMUNICATION : EMailComponent : ValidateData", "SENDER EMAILID CANNOT BE EMPTY", LogUtility.LogLevel.HIGH);
            }
            else if (!IsEmail(MailFrom))
            {
                //Invalid Email ID
                objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_FAILED;
                objCommunicationOutput.ReturnMessage = "INVALID SENDER EMAILID";
                validateFlag = false;

                LogUtility.LogMessage("COMMUNICATION : EMailComponent : ValidateData", "INVALID SENDER EMAILID", LogUtility.LogLevel.HIGH);
            }

            //Validating Receiver Email ID
            if (MailTo == null || MailTo == String.Empty || MailTo == "")
            {
                // Receiver ID is blank
                objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_FAILED;
                objCommunicationOutput.ReturnMessage = "RECEIVER EMAILID CANNOT BE EMPTY";
                validateFlag = false;

                LogUtility.LogMessage("COMMUNICATION : EMailComponent : ValidateData","RECEIVER EMAILID CANNOT BE EMPTY", LogUtility.LogLevel.HIGH);
            }
            else if (!IsEmail(MailTo))
            {
                //Receiver ID is not a valid one
                mailIDArray = MailTo.Split(seperator);

                // String.Split always returns at least one element, so the else branch below is
                // not reached in practice.
                if (mailIDArray.Length > 0)
                {
                    for (int mailIDIndex = 0; mailIDIndex < mailIDArray.Length; mailIDIndex++)
                    {
                        // Each invalid recipient sets the same failure output again; the check
                        // keeps looping so every bad address is logged.
                        if (!IsEmail(mailIDArray[mailIDIndex]))
                        {
                            objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_FAILED;
                            objCommunicationOutput.ReturnMessage = "INVALID RECEIVER EMAILID";
                            validateFlag = false;

                            LogUtility.LogMessage("COMMUNICATION : EMailComponent : ValidateData", "INVALID RECEIVER EMAILID", LogUtility.LogLevel.HIGH);
                        }
                    }
                }
                else
                {
                    objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_FAILED;
                    objCommunicationOutput.ReturnMessage = "INVALID RECEIVER EMAILID" ;
                    validateFlag = false;
                    LogUtility.LogMessage("COMMUNICATION : EMailComponent : ValidateData", "INVALID RECEIVER EMAILID", LogUtility.LogLevel.HIGH);
                }
            }

            //Validating the CC Email ID
            if (MailCC != null && MailCC != String.Empty && MailCC != "")
            {
                //CC ID is not a valid one
                if (!IsEmail(MailCC))
                {
                    objCommunicationOutput.ReturnCode = CommunicationCommon.RETURN_CODE_FAILED;
                    objCommunicationOutput.ReturnMessage = "INVALID CC EMAILID";
                    validateFlag = false;

                    LogUtility.LogMessage("COMMUNICATION : EMailComponent : ValidateData", "INVALID CC EMAILID", LogUtility.LogLevel.HIGH);
                }
            }
            // All checks run even after one fails, so ReturnMessage reflects the last failing
            // check in order: sender, receiver, then CC.
            return validateFlag;
        }

        /// <summary>
        /// Function to Dump Input values to the Log file
        /// </summary>
        private void LogInputData()
        {
            //Declaring Local Variable
            string InputData = null;

            //Preparing Line seperated input data
            InputData = "Mail Server: " + MailServer + Environment.NewLine;
            InputData = InputData + "Mail From: " + MailFrom + Environment.NewLine;
            InputData = InputData + "Mail TO: " + MailTo + Environment.NewLine;
            InputData = InputData + "Mail CC: " + MailCC + Environment.NewLine;
            InputData = InputData + "Mail Subject: " + MailSubject + Environment.NewLine;
            InputData = InputData + "Mail Body: " + MailBody + Environment.NewLine;
            InputData = InputData + "HTML Flag: " + HTMLFlag + Environment.NewLine;
            InputData = InputData + "Priority: " + Priority + Environment.NewLine;
            // FileName is an array, so only its type name is written here, not the file names.
            InputData = InputData + "File Name: " + FileName + Environment.NewLine;
            //Logging
            LogUtility.LogMessage("COMMUNICATION : EMailComponent : LogInputData", "INPUT DATA : " + InputData, LogUtility.LogLevel.HIGH);
        }

        /// <summary>
        /// Function to Dump Output values to Log file
        /// </summary>
        private void LogOutputData()
        {

            //Declaring Local Variable
            string OutputData = null;

            //Preparing Line seperated input data
            OutputData = "Status Code: " + objCommunicationOutput.ReturnCode + Environment.NewLine;
            OutputData = OutputData + "Status Message: " + objCommunicationOutput.ReturnMessage + Environment.NewLine;
            // DetailedDescription is never set by EMailComponent, so it logs as empty here.
            OutputData = OutputData + "Detailed Descripton: " + objCommunicationOutput.DetailedDescription + Environment.NewLine;

            //Logging
            LogUtility.LogMessage("COMMUNICATION : EMailComponent : LogOutputData", "OUTPUT DATA : " + OutputData, LogUtility.LogLevel.HIGH);
        }
    }
}
