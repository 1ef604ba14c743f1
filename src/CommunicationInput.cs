/*
 * Holds the input settings for a communication request and the shared definitions these requests
 * use. CommunicationInput is a plain holder for a server address, folder, credentials, a file
 * pattern, a sort column and direction, a file action with its string value, and arrays of upload
 * names and byte contents. CommunicationCommon supplies the sort and action enums, log texts for
 * each FTP, LAN and email phase, three return codes, and ArraySort. ArraySort turns a SortType
 * into a column index of a string table and returns one row that is first under that column's
 * order; it does not return a sorted array.
 */
using System;

namespace WPT_CommunicationComponent
{
    /// <summary>
    /// Define Communication service Input parameters
    /// </summary>
    public class CommunicationInput
    {
        //Server IP
        private string serverIP;
        //Folder Name
        private string folderName;
        //File Name
        private string fileName;
        //UserID
        private string userID;
        //Password
        private string pwd;
        //Action on file Value
        private string fileActionValue;
        //File Pattern Value
        private string filePattern;
        //File Sorting Type Value
        private CommunicationCommon.SortType sortingType;
        //File Sorting Order Value
        private CommunicationCommon.SortOrder sortingOrder;
        //Action on file value
        private CommunicationCommon.FileAction actionOnFile;
        //FilestreamContents as byte array
        private Byte[][] fileContent;
        //Upload Filename
        private string[] uploadFileName;

        /// <summary>
        /// Server IP Property
        /// </summary>
        public string ServerIP
        {
            set { serverIP = value; }
            get { return serverIP; }
        }
        
        /// <summary>
        /// Folder Name Property
        /// </summary>
        public string FolderName
        {
            set { folderName = value; }
            get { return folderName; }
        }

        /// <summary>
        /// File Pattern Property
        /// </summary>
        public string FilePattern
        {
            set { filePattern = value; }
            get { return filePattern; }
        }
        
        /// <summary>
        /// UserID Property
        /// </summary>
        public string UserID
        {
            set { userID = value; }
            get { return userID; }
        }
        
        /// <summary>
        /// Password Property
        /// </summary>
        public string Password
        {
            set { pwd = value; }
            get { return pwd; }
        }

        /// <summary>
        /// File sorting Type Property
        /// </summary>
        public CommunicationCommon.SortType SortingType
        {
            set { sortingType = value; }
            get { return sortingType; }
        }
        
        /// <summary>
        /// File Sorting Order Property
        /// </summary>
        public CommunicationCommon.SortOrder SortingOrder
        {
            set { sortingOrder = value; }
            get { return sortingOrder; }
        }

        /// <summary>
        /// File Action Property
        /// </summary>
        public CommunicationCommon.FileAction ActionOnFile
        {
            set { actionOnFile = value; }
            get { return actionOnFile; }
        }

        /// <summary>
        /// Action on file value Property
        /// </summary>
        public string FileActionValue
        {
            set { fileActionValue = value; }
            get { return fileActionValue; }
        }

         /// <summary>
        /// Attachment Content Property
        /// </summary>
        public byte[][] FileContent
        {
            //FileStream
            set { fileContent = value; }
            get { return fileContent; }
        }

        /// <summary>
        /// File Name Property
        /// </summary>
         protected string FileName
        {
            // Unlike the other members, this property is protected, so only CommunicationInput and
            // types derived from it can set or read the file name.
            set { fileName = value; }
            get { return fileName; }
        }

        /// <summary>
        /// Upload Filename
        /// </summary>
         public string[] UploadFileName
         {
             set { uploadFileName = value; }
             get { return uploadFileName; }
         }        

    }
    /// <summary>
    /// Holds no instance state. The email component reads its EMAIL_SEND log texts and return
    /// codes, and ArraySort works only on the array passed to it.
    /// </summary>
    public class CommunicationCommon
    {
        /// <summary>
        /// Sorting Order 
        /// </summary>
        public enum SortOrder
        {
            /// <summary>
            /// ArraySort keeps the smallest value for Ascending and the largest for Descending; any
            /// value outside these two leaves row 0 selected.
            /// </summary>
            Ascending = 0,
            Descending = 1
        }

        /// <summary>
        /// Sorting By Options
        /// </summary>
        public enum SortType
        {
            /// <summary>
            /// ArraySort uses these numeric values as column indexes: FileName reads column 0,
            /// FileSize column 1, CreatedDate column 2 and ModifiedDate column 3. Renumbering them
            /// changes which column is compared.
            /// </summary>
            FileName = 0,
            FileSize = 1,
            CreatedDate = 2,
            ModifiedDate = 3
        }

        /// <summary>
        /// Action to be performed on file.
        /// </summary>
        public enum FileAction
        {
            ReName = 0,
            Archive = 1,
            Delete = 2
        }

        /// <summary>
        /// Communication Component Log constants - Download
        /// </summary>
        public const string FTP_DOWNLOAD_001 = "FTP SERVICE DOWNLOAD STARTED";
        public const string FTP_DOWNLOAD_002 = "FTP INPUT VALIDATED";
        public const string FTP_DOWNLOAD_003 = "FILE NAME RECEIVED";
        public const string FTP_DOWNLOAD_004 = "FTP AUTHENTICATED";
        public const string FTP_DOWNLOAD_005 = "FILE READING COMPLETED";
        public const string FTP_DOWNLOAD_006 = "FILE ACTION COMPLETED";
        public const string FTP_DOWNLOAD_007 = "FTP SERVICE DOWNLOAD COMPLETED";
        //Communication Component Log constants - Upload
        public const string FTP_UPLOAD_001 = "FTP SERVICE UPLOAD STARTED";
        public const string FTP_UPLOAD_002 = "FTP INPUT VALIDATED";
        public const string FTP_UPLOAD_003 = "FTP AUTHENTICATED";
        public const string FTP_UPLOAD_004 = "FILE UPLOAD COMPLETED";
        public const string FTP_UPLOAD_005 = "FTP SERVICE UPLOAD COMPLETED";

        /// <summary>
        /// Communication Component Log constants-LAN Download
        /// </summary>
        public const string LAN_DOWNLOAD_001 = "LAN SERVICE DOWNLOAD STARTED";
        public const string LAN_DOWNLOAD_002 = "LAN INPUT VALIDATED";
        public const string LAN_DOWNLOAD_003 = "FILE NAME RECEIVED";
        public const string LAN_DOWNLOAD_004 = "FILE READING COMPLETED";
        public const string LAN_DOWNLOAD_005 = "FILE ACTION COMPLETED";
        public const string LAN_DOWNLOAD_006 = "LAN SERVICE DOWNLOAD COMPLETED";
        //Communication Component Log constants-LAN Upload
        public const string LAN_UPLOAD_001 = "LAN SERVICE UPLOAD STARTED";
        public const string LAN_UPLOAD_002 = "LAN INPUT VALIDATED";
        public const string LAN_UPLOAD_003 = "FILE UPLOAD COMPLETED";
        public const string LAN_UPLOAD_004 = "LAN SERVICE UPLOAD COMPLETED";

        /// <summary>
        /// Communication Component Log constants-EMail Service
        /// </summary>
        public const string EMAIL_SEND_001 = "EMAIL SERVICE STARTED";
        /// <summary>
        /// SendEMail logs this text once ValidateData passes. EMAIL_SEND_003 follows after every
        /// attachment has been written and added.
        /// </summary>
        public const string EMAIL_SEND_002 = "EMAIL INPUT VALIDATED";
        public const string EMAIL_SEND_003 = "EMAIL ATTACHMENT CREATION COMPLETED";
        /// <summary>
        /// SendEMail logs this only after a successful send, joined by two newlines to SEPERATOR,
        /// which closes that call's block in the log.
        /// </summary>
        public const string EMAIL_SEND_004 = "EMAIL SERVICE COMPLETED";
        public const string SEPERATOR = "===================================================================================================";

        /// <summary>
        /// Communication Component Status constants
        /// </summary>
        //Success
        public const string RETURN_CODE_SUCCESS = "000";
        //Exception
        public const string RETURN_CODE_EXCEPTION = "002";
        //Failed
        public const string RETURN_CODE_FAILED = "001";

        /// <summary>
        /// Selects one row in a single pass rather than sorting. Row 0 is the first candidate, and
        /// a later row replaces it only if strictly smaller (Ascending) or strictly larger
        /// (Descending), so ties keep the earlier row. Example with FileSize cells 300, 100, 200
        /// and Ascending: 300 is kept, row 1 replaces it with 100, 200 does not replace it, and row
        /// 1 is returned.
        /// </summary>
        public string ArraySort(string[,] arrData, SortType SortingType, SortOrder SortingOrder, bool FullName)
        {
            // The enum value is the column to compare; for example, SortType.CreatedDate gives 2.
            int Index = Convert.ToInt32(SortingType);
            int Counter = 0;

            string strTemp = null;
            long lngTemp = 0;
            DateTime dtTemp = System.DateTime.Now;


            // Row 0 is read before the upper-bound test below, so arrData needs at least one row;
            // with none, this read throws IndexOutOfRangeException. Only the temporary that
            // matches the chosen type is seeded, and only that one is compared later.
            if (SortingType == SortType.FileName)
            {
                strTemp = arrData[0, Index];
            }
            else if (SortingType == SortType.FileSize)
            {
                // Convert.ToInt64 returns 0 for a null cell and throws FormatException for
                // non-numeric text, which propagates to the caller.
                lngTemp = Convert.ToInt64(arrData[0, Index]);
            }
            else
            {
                // CreatedDate and ModifiedDate both land here. Convert.ToDateTime parses with the
                // current culture and gives DateTime.MinValue for a null cell.
                dtTemp = Convert.ToDateTime(arrData[0, Index]);
            }



            if (arrData.GetUpperBound(0) >= 0)
            {
                // Starts at 1 because row 0 already seeded the candidate. A one-row array skips
                // the loop and returns row 0.
                for (int i = 1; i <= arrData.GetUpperBound(0); i++)
                {
                    switch (SortingType)
                    {
                        case SortType.FileName:
                            if (SortingOrder == SortOrder.Ascending)
                            {
                                // The true argument makes the comparison case-insensitive, so
                                // names such as b.txt and B.TXT tie and the earlier row is kept.
                                if (string.Compare(strTemp, arrData[i, Index], true) > 0)
                                {
                                    strTemp = arrData[i, Index];
                                    Counter = i;
                                }
                            }
                            else if (SortingOrder == SortOrder.Descending)
                            {
                                if (string.Compare(strTemp, arrData[i, Index], true) < 0)
                                {
                                    strTemp = arrData[i, Index];
                                    Counter = i;
                                }
                            }

                            break;

                        case SortType.FileSize:
                            if (SortingOrder == SortOrder.Ascending)
                            {
                                // Each cell is converted again at every comparison; the converted
                                // value is stored only when it replaces the candidate.
                                if (lngTemp > Convert.ToInt64(arrData[i, Index]))
                                {
                                    lngTemp = Convert.ToInt64(arrData[i, Index]);
                                    Counter = i;
                                }
                            }
                            else if (SortingOrder == SortOrder.Descending)
                            {
                                // Descending keeps the largest size; with cells 300, 100, 200, row
                                // 0 is never replaced and is returned.
                                if (lngTemp < Convert.ToInt64(arrData[i, Index]))
                                {
                                    lngTemp = Convert.ToInt64(arrData[i, Index]);
                                    Counter = i;
                                }
                            }


                            break;

                        case SortType.CreatedDate:
                        // Both date types share this branch, because Index already points at the
                        // right column.
                        case SortType.ModifiedDate:
                            if (SortingOrder == SortOrder.Ascending)
                            {
                                if (DateTime.Compare(dtTemp, Convert.ToDateTime(arrData[i, Index])) > 0)
                                {
                                    dtTemp = Convert.ToDateTime(arrData[i, Index]);
                                    Counter = i;
                                }
                            }
                            else if (SortingOrder == SortOrder.Descending)
                            {
                                if (DateTime.Compare(dtTemp, Convert.ToDateTime(arrData[i, Index])) < 0)
                                {
                                    dtTemp = Convert.ToDateTime(arrData[i, Index]);
                                    Counter = i;
                                }

                            }
                            break;
                    }


                }
            }



            // Counter is the chosen row. FullName picks column 4 of that row, otherwise column 0
            // is returned, so rows need at least five columns when FullName is true.
            if (FullName == true)
            {
                return arrData[Counter, 4];
            }
            else
            {
                return arrData[Counter, 0];
            }

        }

        /// <summary>
        /// ArraySort is an instance method, so callers construct this empty object to reach it.
        /// </summary>
        public CommunicationCommon()
        {
        }
    }
}
