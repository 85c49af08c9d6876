// Stand-in for the phone's platform (see Platform.cs): the start. Reads one command a line from
// standard input and prints the screen after each, once the app is idle.
using FormsHost;

using var driver = new Driver();
Console.WriteLine(driver.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (string.IsNullOrWhiteSpace(line))
    {
        continue;
    }
    if (line.Trim() is "exit" or "quit")
    {
        break;
    }
    Console.WriteLine($"> {line.Trim()}");
    Console.WriteLine(driver.Do(line));
}
