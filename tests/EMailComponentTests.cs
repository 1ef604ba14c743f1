/*
 * Sends mail end to end through EMailComponent.SendEMail against a local SMTP server started by
 * the constructor and stopped by Dispose. Each test builds a mail with Mail(), sends it, and
 * checks ReturnCode and ReturnMessage. It also checks what reached the server through Received(),
 * and what was written to the log file and the attachment folder. Setup clears the log and the
 * mailbox first, so every check sees only the current test's traffic.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WPT_CommunicationComponent;
using Xunit;

// Each test runs against its own aiosmtpd server, which keeps every mail it receives as one file
// under Mailbox/new; the port is the one that App.config gives the SmtpClient.
public class EMailComponentTests : IDisposable
{
    /// <summary>
    /// Paths and port come from App.config, so the tests use the same folders and port as the
    /// component under test.
    /// </summary>
    static readonly string AttachmentPath = ConfigurationManager.AppSettings["AttachmentPath"];
    static readonly string LogFile = ConfigurationManager.AppSettings["LogFile"];
    /// <summary>
    /// The mailbox sits beside the log file.
    /// </summary>
    static readonly string Mailbox = Path.Combine(Path.GetDirectoryName(LogFile), "mailbox");
    /// <summary>
    /// The server listens on the port the configured SmtpClient connects to.
    /// </summary>
    static readonly int Port = ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).Network.Port;

    Process server;

    public EMailComponentTests()
    {
        Directory.CreateDirectory(AttachmentPath);
        // Starting each test with no log file lets the log assertions match only this test's
        // entries.
        File.Delete(LogFile);
        if (Directory.Exists(Mailbox))
        {
            Directory.Delete(Mailbox, true);
        }
        server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            "-m aiosmtpd -n -l localhost:" + Port + " -c aiosmtpd.handlers.Mailbox " + Mailbox) { UseShellExecute = false });
        // Polls until the port accepts a connection. The first 100 refusals are retried 100 ms
        // apart; the 101st leaves the filter false, so the SocketException fails the constructor.
        for (int attempt = 0; ; attempt++)
        {
            try
            {
                using (new TcpClient("localhost", Port)) { }
                break;
            }
            catch (SocketException) when (attempt < 100)
            {
                Thread.Sleep(100);
            }
        }
    }

    public void Dispose()
    {
        // Dispose can run twice, once from SendEMailReportsSmtpFailure and again after the test,
        // so an exited server is not killed again. WaitForExit then waits until the process is
        // gone.
        if (!server.HasExited)
        {
            server.Kill();
        }
        server.WaitForExit();
    }

    /// <summary>
    /// The baseline mail has two receivers in one comma-separated string and an HTML body, but no
    /// CC and no attachments.
    /// </summary>
    static EMailComponent Mail()
    {
        return new EMailComponent
        {
            MailServer = "localhost",
            MailFrom = "sender@example.com",
            MailTo = "first@example.com,second@example.org",
            MailSubject = "Monthly report",
            MailBody = "<p>Report attached</p>",
        };
    }

    static string[] Received()
    {
        string received = Path.Combine(Mailbox, "new");
        // A missing folder counts as no mail received.
        return Directory.Exists(received) ? Directory.GetFiles(received) : new string[0];
    }

    // The files this process holds open, one "fd -> path" line each.
    static string OpenFiles()
    {
        // Reads the Linux /proc descriptor listing. The check at 218 uses it to find any file
        // under the attachment folder still held open.
        Process ls = Process.Start(new ProcessStartInfo("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd")
            { UseShellExecute = false, RedirectStandardOutput = true });
        return ls.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void SendEMailDeliversMailWithAttachments()
    {
        EMailComponent mail = Mail();
        mail.MailCC = "copy@example.net";
        mail.HTMLFlag = true;
        mail.Priority = MailPriority.High;
        mail.FileName = new[] { "report.csv", "notes.txt" };
        mail.AttachmentContent = new[] { Encoding.ASCII.GetBytes("id,total\n1,42\n"), Encoding.ASCII.GetBytes("first attachment notes") };

        CommunicationOutput output = mail.SendEMail();

        Assert.Equal("EMAIL SUCESSFULLY SENT", output.ReturnMessage);
        Assert.Equal(CommunicationCommon.RETURN_CODE_SUCCESS, output.ReturnCode);
        // Exactly one stored mail must hold all receivers, the CC and both attachments, each
        // attachment found as the base64 text of its bytes.
        string stored = File.ReadAllText(Assert.Single(Received()));
        Assert.Contains("Subject: Monthly report", stored);
        foreach (string text in new[] { "first@example.com", "second@example.org", "Cc: copy@example.net",
            Convert.ToBase64String(mail.AttachmentContent[0]), Convert.ToBase64String(mail.AttachmentContent[1]) })
        {
            Assert.Contains(text, stored);
        }
        // After sending, nothing may remain in the attachment folder, and none of its files may
        // still be open.
        Assert.Empty(Directory.GetFileSystemEntries(AttachmentPath));
        Assert.DoesNotContain(AttachmentPath, OpenFiles());
        Assert.Contains(CommunicationCommon.EMAIL_SEND_004, File.ReadAllText(LogFile));
    }

    [Fact]
    public void SendEMailRejectsInvalidAddresses()
    {
        EMailComponent noSender = Mail();
        noSender.MailFrom = "";
        EMailComponent badReceiver = Mail();
        badReceiver.MailTo = "first@example.com,not-an-address";
        EMailComponent badCC = Mail();
        badCC.MailCC = "copy@";

        // Each pair is an invalid mail and the message it must yield. All three must fail with
        // RETURN_CODE_FAILED before anything reaches the server.
        foreach (var rejected in new[] { Tuple.Create(noSender, "SENDER EMAILID CANNOT BE EMPTY"),
            Tuple.Create(badReceiver, "INVALID RECEIVER EMAILID"), Tuple.Create(badCC, "INVALID CC EMAILID") })
        {
            CommunicationOutput output = rejected.Item1.SendEMail();
            Assert.Equal(rejected.Item2, output.ReturnMessage);
            Assert.Equal(CommunicationCommon.RETURN_CODE_FAILED, output.ReturnCode);
        }
        Assert.Empty(Received());
    }

    [Fact]
    public void SendEMailRefusesAttachmentNameOutsideFolder()
    {
        EMailComponent mail = Mail();
        // A name with a backslash parent step must be refused with RETURN_CODE_EXCEPTION and a
        // message quoting the name, and nothing is sent.
        mail.FileName = new[] { "..\\escaped.txt" };
        mail.AttachmentContent = new[] { Encoding.ASCII.GetBytes("x") };

        CommunicationOutput output = mail.SendEMail();

        Assert.Equal(CommunicationCommon.RETURN_CODE_EXCEPTION, output.ReturnCode);
        Assert.Equal("INVALID ATTACHMENT FILE NAME : ..\\escaped.txt", output.ReturnMessage);
        Assert.Empty(Received());
    }

    [Fact]
    public void SendEMailReportsSmtpFailure()
    {
        // Stops the server first, so the send cannot connect and the component takes its exception
        // path.
        Dispose();

        CommunicationOutput output = Mail().SendEMail();

        Assert.Equal(CommunicationCommon.RETURN_CODE_EXCEPTION, output.ReturnCode);
        Assert.False(string.IsNullOrEmpty(output.ReturnMessage));
        // The log must hold "FAILED : " followed by the same message the caller got back.
        Assert.Contains("FAILED : " + output.ReturnMessage, File.ReadAllText(LogFile));
    }
}
