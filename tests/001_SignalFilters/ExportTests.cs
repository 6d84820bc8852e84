/*
 * Exercises the impulse-response writers and the QFlex beam-steering writers by storing small 48
 * kHz responses and reading the files back as text. Each test instance gets its own folder from a
 * fresh GUID, created in the constructor and deleted with its contents in Dispose, so no test sees
 * another's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using SignalFilters;
using Xunit;

namespace Tests.SignalFilters
{
    public class ExportTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "sf001-" + Guid.NewGuid().ToString("N"));

        public ExportTests() { Directory.CreateDirectory(folder); }

        // The runner loads the assemblies from shadow copies, away from the stand-in Nelson_Dll.dll in
        // the build output: put it beside SignalFilters.dll, where the program has it.
        static ExportTests()
        {
            string target = Path.Combine(Path.GetDirectoryName(typeof(ImpulseResponse).Assembly.Location), "Nelson_Dll.dll");
            // Copying only when the file is absent keeps a later run from failing, since File.Copy
            // will not overwrite an existing file.
            if (!File.Exists(target))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Nelson_Dll.dll"), target);
        }

        public void Dispose() { Directory.Delete(folder, true); }

        static ImpulseResponse Ir(params double[] samples) => new ImpulseResponse(new SampleRate(48000), samples);

        /// <summary>
        /// Labels(2) gives ch1 and ch2.
        /// </summary>
        static ResponseLabels Labels(int n) => new ResponseLabels { Labels = Enumerable.Range(1, n).Select(i => "ch" + i).ToList() };

        [Fact]
        public void ImpulseResponsesExportToCsvAndText()
        {
            string columns = Path.Combine(folder, "c.csv"), rows = Path.Combine(folder, "r.csv"), etx = Path.Combine(folder, "t.etx");
            new CsvColumnWriter().Store(columns, new[] { Ir(0.5, -0.25) }, Labels(1));
            // The column writer puts one sample per line; the row writer puts all samples on one
            // line, separated by comma and space.
            Assert.Equal(new[] { "0.5", "-0.25" }, File.ReadAllLines(columns));
            new CsvRowWriter().Store(rows, new[] { Ir(0.5, -0.25) }, Labels(1));
            Assert.Equal("0.5, -0.25", File.ReadAllLines(rows)[0]);
            new TextFormatWriter().Store(etx, new[] { Ir(0.5, -0.25) }, Labels(1));
            var text = File.ReadAllLines(etx);
            Assert.Equal("* SDA etx", text[0]);
            Assert.Contains("* SampleRate [Hz] 48000", text);
            Assert.Equal(new[] { "0.5", "-0.25" }, text.Skip(text.Length - 2));
            // The column writer refuses two responses even with a label for each.
            Assert.ThrowsAny<Exception>(() => new CsvColumnWriter().Store(columns, new[] { Ir(1), Ir(1) }, Labels(2)));
            Assert.Throws<NotSupportedException>(() => new CsvColumnWriter().Load(columns));
        }

        [Fact]
        public void Hd2AndHd24XmlScaleAndWriteEachChannel()
        {
            string hd2 = Path.Combine(folder, "f.xml");
            var a = Ir(0.5, 0, 0, 0);
            new Hd2XmlWriter().Store(hd2, new[] { a, Ir(0.25, 0, 0, 0) }, Labels(2));
            string xml = File.ReadAllText(hd2);
            Assert.Contains("<samplingrate>48000</samplingrate>", xml);
            Assert.Contains("<channel-data number=\"1\">", xml);
            // Store changes the caller's response: the 0.5 sample now reads 0.49, and its level,
            // 20·log10(0.49) ≈ -6.196 dB, appears in the file.
            Assert.Equal(0.49, a[0], 12);
            // Replace turns a decimal comma into a point, so the check still holds where the
            // current culture writes numbers with a comma.
            Assert.Contains((20 * Math.Log10(0.49)).ToString().Replace(',', '.'), xml);

            // above 0 dB, different rates or a missing label are refused
            Assert.ThrowsAny<Exception>(() => new Hd2XmlWriter().Store(hd2, new[] { Ir(2, 0) }, Labels(1)));
            Assert.ThrowsAny<Exception>(() => new Hd2XmlWriter().Store(hd2, new[] { Ir(0.1, 0), new ImpulseResponse(new SampleRate(44100), new[] { 0.1, 0 }) }, Labels(2)));
            // Here one response comes with two labels.
            Assert.ThrowsAny<Exception>(() => new Hd2XmlWriter().Store(hd2, new[] { Ir(0.1, 0) }, Labels(2)));

            string hd24 = Path.Combine(folder, "g.xml");
            new Hd24XmlWriter().Store(hd24, new[] { Ir(0.5, 0) }, Labels(2));
            // Splitting on the element's opening text yields one more piece than there are
            // elements; one response with two labels gives two channel-data elements.
            Assert.Equal(2, File.ReadAllText(hd24).Split(new[] { "<channel-data" }, StringSplitOptions.None).Length - 1);
            // Three responses with six labels are refused.
            Assert.ThrowsAny<Exception>(() => new Hd24XmlWriter().Store(hd24, new[] { Ir(0.1), Ir(0.1), Ir(0.1) }, Labels(6)));
        }

        [Fact]
        public void QFlexBeamSteeringFilesGoThroughTheNativeLibrary()
        {
            var frequencies = new FrequencySet(new[] { 100.0, 1000 });
            // Driver d has the value d+j at 100 Hz and d-j at 1000 Hz, so the eighth driver, W7,
            // has 7+j and 7-j.
            var drivers = Enumerable.Range(0, 8).Select(d => new TransferFunctionData("W" + d, "A",
                new TransferFunction(frequencies, new[] { new Complex(d, 1), new Complex(d, -1) }), new Dictionary<string, string>())).ToList();
            string path = Path.Combine(folder, "steer.bef");

            new QFlexBeamSteeringFormat().Save(path, new FilterDescription("QFlex8", drivers));
            var lines = File.ReadAllLines(path);
            Assert.Equal("QFlex 1 woofers 8 tweeters 0 frequencies 2", lines[0]);
            Assert.Equal("100 1000", lines[1]);
            Assert.Equal("woofer 8 7 1 7 -1", lines[9]);

            new QFlexBeamSteeringWriter().Store(path, new FilterDescription("QFlex8", drivers));
            // The writer produces the same ten lines: header, frequencies and eight drivers.
            Assert.Equal(10, File.ReadAllLines(path).Length);

            // unknown types and wrong driver counts are refused before anything is written
            Assert.ThrowsAny<Exception>(() => new QFlexBeamSteeringFormat().Save(path, new FilterDescription("QFlex9", drivers)));
            Assert.ThrowsAny<Exception>(() => new QFlexBeamSteeringFormat().Save(path, new FilterDescription("QFlex16", drivers)));
        }
    }
}
