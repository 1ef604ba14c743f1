using System;
using System.Configuration;
using System.IO;
using WPT_CommunicationComponent;

// Example caller: picks one file of a folder with ArraySort and mails it with EMailComponent.
// Arguments: mail server, sender, receiver(s), folder, SortType, SortOrder.
class Program
{
    static void Main(string[] args)
    {
        Directory.CreateDirectory(ConfigurationManager.AppSettings["AttachmentPath"]);

        //List the folder's files as rows of name, size, created date, modified date and full name
        FileInfo[] files = new DirectoryInfo(args[3]).GetFiles();
        string[,] listing = new string[files.Length, 5];
        for (int i = 0; i < files.Length; i++)
        {
            listing[i, 0] = files[i].Name;
            listing[i, 1] = files[i].Length.ToString();
            listing[i, 2] = files[i].CreationTime.ToString("o");
            listing[i, 3] = files[i].LastWriteTime.ToString("o");
            listing[i, 4] = files[i].FullName;
        }
        string path = new CommunicationCommon().ArraySort(listing,
            (CommunicationCommon.SortType)Enum.Parse(typeof(CommunicationCommon.SortType), args[4]),
            (CommunicationCommon.SortOrder)Enum.Parse(typeof(CommunicationCommon.SortOrder), args[5]), true);
        string name = Path.GetFileName(path);

        EMailComponent mail = new EMailComponent();
        mail.MailServer = args[0];
        mail.MailFrom = args[1];
        mail.MailTo = args[2];
        mail.MailSubject = "File " + name;
        mail.MailBody = "File picked by " + args[4] + " " + args[5] + ": " + path;
        mail.FileName = new[] { name };
        mail.AttachmentContent = new[] { File.ReadAllBytes(path) };

        CommunicationOutput output = mail.SendEMail();
        Console.WriteLine(output.ReturnCode + " " + output.ReturnMessage);
    }
}
