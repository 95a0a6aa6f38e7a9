/*
 * Shapes for reading the mark lookup reply: a status envelope whose result carries bagAddr and
 * mark strings.
 */
namespace Jalrano.Kuaidi.Zto.Models
{
    public class ZTOMarkView
    {
        public string message { get; set; }
        public Result result { get; set; }
        public bool status { get; set; }
        public string statusCode { get; set; }
    }

    public class Result
    {
        public string bagAddr { get; set; }
        public string mark { get; set; }
    }
}
