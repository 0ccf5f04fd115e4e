/*
 * Enforces a 30-day trial by reading day counts from a binary file beside the executable and
 * showing the result on the GUI's status bar panels. Initialize must run before CheckLicense,
 * because it sets the path the check reads. StatusCode is shared public state: 100 means valid,
 * 1000 means expired or unreadable, and CheckLicense returns true only for 100. Whenever today is
 * later than the stored last-run day, today's count is written into the file's final four bytes.
 */
using System;
using System.IO;
using System.Windows.Forms;

public class ExpiryChecker
{
    private static string licenseFilePath = null;
    public static int StatusCode = 100;

    /// <summary>
    /// The trial file lies beside the program.
    /// </summary>
    public static void Initialize()
    {
        licenseFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "delphi2cs.lic");
    }

    public static bool CheckLicense(delphi2cs.gui.GUI gui)
    {
        try
        {
            StatusCode = 100;
            FileInfo info = new FileInfo(licenseFilePath);
            // Setting attributes on a missing file throws, and the outer catch then marks the
            // trial expired.
            info.Attributes = FileAttributes.Normal;
            if (File.Exists(licenseFilePath))
            {
                long length = info.Length;
                if (length == 0L)
                {
                    StatusCode = 1000;
                }
                else
                {
                    BinaryReader reader = new BinaryReader(info.OpenRead());
                    // The first integer is skipped, and the second holds the day count of first
                    // use.
                    reader.ReadInt32();
                    int firstDay = reader.ReadInt32();

                    int year = DateTime.Today.Year;
                    int month = DateTime.Today.Month;
                    int day = DateTime.Today.Day;
                    // Each month counts as 31 days and each year as 365, so 2024-03-05 gives
                    // 2024*365 + 3*31 + 5 = 738858.
                    int today = year * 365 + month * 31 + day;
                    int daysUsed = today - firstDay;

                    reader.ReadInt32();
                    reader.ReadInt32();
                    // These three integers are shown as the start date, whatever the branch above
                    // chose.
                    year = reader.ReadInt32();
                    month = reader.ReadInt32();
                    day = reader.ReadInt32();
                    int lastDay = reader.ReadInt32();

                    // A stored last day after today means the clock went back, so the trial counts
                    // as expired.
                    if (today < lastDay)
                    {
                        StatusCode = 1000;
                    }
                    else if (daysUsed > 30 || daysUsed < 0)
                    {
                        StatusCode = 1000;
                    }
                    else
                    {
                        if (daysUsed == 0)
                        {
                            // A first-use day shows as one day used, not zero.
                            daysUsed = 1;
                        }
                        gui.expiredDay.Text = " Used: " + daysUsed.ToString() + " days";
                    }

                    StatusBarPanel startDate = gui.startDate;
                    startDate.Text = " " + year.ToString() + "-" + month.ToString() + "-" + day.ToString();
                    reader.Close();
                    info = null;

                    // Remember the latest day the program was run on.
                    if (today > lastDay)
                    {
                        info = new FileInfo(licenseFilePath);
                        BinaryWriter writer = new BinaryWriter(info.Open(FileMode.Open, FileAccess.Write, FileShare.Write));
                        int offset = (int)length - 4;
                        writer.Seek(offset, SeekOrigin.Begin);
                        writer.Write(today);
                        writer.Flush();
                        try
                        {
                            writer.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else
            {
                StatusCode = 1000;
            }
        }
        catch (Exception)
        {
            // A short file or a null path from a skipped Initialize also ends here as expired.
            StatusCode = 1000;
        }

        if (StatusCode != 100)
        {
            gui.status.Text = " Expired";
        }
        return StatusCode == 100;
    }
}
