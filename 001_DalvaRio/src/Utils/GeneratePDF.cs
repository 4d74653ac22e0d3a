/*
 * Renders health-record series into PDF files with SkiaSharp and returns the file path, or null
 * when any step throws. DrawCharts writes one page per series (a blood pressure series shares its
 * page with a second series), each with a header, a line chart of per-period average, maximum and
 * minimum, a legend and a month-by-month list of entries that may spill onto further pages. The
 * methods share state through fields: the series being drawn, the vertical scale, the chart type,
 * the period and its dates, and the paints and paths used for lines and legends. Call order
 * therefore matters: FillVerticalStaticValues before the axis labels, GetDays before the header
 * prints the range, and FillUtilsPaints before lines or legends use the shared paints.
 */
using DalvaRio.Models;
using DalvaRio.Service.Infra;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using static DalvaRio.Utils.Enums;

namespace DalvaRio.Utils
{
    public class GeneratePDF
    {
        /// <summary>
        /// Series drawn on the current page; DrawCharts replaces it for each page, and the header,
        /// chart and entry list all read it.
        /// </summary>
        List<ChartInformation> chartInformation = new List<ChartInformation>();
        /// <summary>
        /// Top of the vertical scale, after FillVerticalStaticValues has rounded it up to a step
        /// value.
        /// </summary>
        float MaxVerticalChart;
        /// <summary>
        /// Bottom of the vertical scale; values are plotted as offsets above it.
        /// </summary>
        float MinVerticalChart = 0;
        /// <summary>
        /// Gap between axis labels, one tenth of the scale span, which gives 11 labels from top to
        /// bottom.
        /// </summary>
        float DistanceVerticalInformations;
        const float PaperWidth = 1240; //A4
        const float PaperHeight = 1754; //A4
        /// <summary>
        /// The y axis grows downward, so this is the baseline at the bottom of the plot and
        /// GraphVerticalEnd (230) is its top, a 350-unit height that the drawing code hard-codes.
        /// </summary>
        const float GraphVerticalStart = 580;
        const float NullMessageVerticalPosition = 400;
        const float GraphVerticalEnd = 230;
        /// <summary>
        /// The plot spans x 180 to 1000, 820 units, which DrawLinesAndHorizontalInformations
        /// divides among the groups of the first series.
        /// </summary>
        const float GraphHorizontalStart = 180;
        const float GraphHorizontalEnd = 1000;
        /// <summary>
        /// Height of a month title and of the rule under it; DrawingBoxes adds it twice per month.
        /// </summary>
        const float LineAndTitleBoxHeight = 35;
        /// <summary>
        /// Vertical step for each listed entry row.
        /// </summary>
        const float InformationHeight = 45f;
        const int InformationsCircleRadius = 1;
        /// <summary>
        /// Picks the entry-list format in DrawingBoxes and the legend layout in WriteTextBoxes;
        /// DrawCharts sets it per page from the series title.
        /// </summary>
        private ChartInformations _typeInformation;
        /// <summary>
        /// Read by GetDays; only Year, ThreeMonths and Calendar give a date range.
        /// </summary>
        private Circle _periodFilter;
        /// <summary>
        /// Printed in the header; GetDays overwrites both dates for the Year and ThreeMonths
        /// periods.
        /// </summary>
        private DateTime _beginDate;
        private DateTime _endDate;
        /// <summary>
        /// Pages still to draw in DrawCharts; it reaches 0 on the final series, whose page gets the
        /// footnote.
        /// </summary>
        private int lastPage;

        /// <summary>
        /// Prepares a single chart for DrawChart or WriteReport, with the Year period as default.
        /// </summary>
        public GeneratePDF(List<ChartInformation> list, ChartInformations typeInformation, float maxVerticalChart, float minVerticalChart = 0)
        {
            chartInformation = list;
            // Must be set before FillVerticalStaticValues, whose label step reads this field
            // rather than its min argument.
            MinVerticalChart = minVerticalChart;
            FillVerticalStaticValues(maxVerticalChart, minVerticalChart);
            _typeInformation = typeInformation;
            _periodFilter = Circle.Year;
        }

        /// <summary>
        /// Series, scale and chart type stay unset until DrawCharts fills them per page.
        /// </summary>
        public GeneratePDF()
        {

        }

        public GeneratePDF(Circle circle)
        {
            _periodFilter = circle;
        }

        /// <summary>
        /// DrawChart overwrites these values with its own arguments.
        /// </summary>
        public GeneratePDF(Circle circle, DateTime beginDate, DateTime endDate)
        {
            _periodFilter = circle;
            _beginDate = beginDate;
            _endDate = endDate;
        }

        /// <summary>
        /// Writes a PDF with one page per item of list and returns its path, or null if anything
        /// throws. extraInformation must be non-null when list holds a blood pressure item, since
        /// it becomes that page's second series.
        /// </summary>
        public string DrawCharts(List<ChartInformation> list, string name, ChartInformation extraInformation = null)
        {
            string result;

            try
            {
                result = "";
                // Counted down once per page, so it is 0 while the last item is drawn.
                lastPage = list.Count();

                // The name becomes a file name by turning spaces, commas and slashes into dots, so
                // "Peso, Junho" gives "Peso..Junho.pdf". On iOS it goes to the Library folder
                // beside Documents, on Android to the Documents folder; on other platforms result
                // stays empty.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        string iOSdocumentsPath = Path.Combine(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library"), (name.Replace(" ", ".").Replace(",", ".").Replace("/", ".") + ".pdf"));
                        result = iOSdocumentsPath;
                        break;
                    case Device.Android:
                        string androidPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), (name.Replace(" ", ".").Replace(",", ".").Replace("/", ".") + ".pdf"));
                        result = androidPath;
                        break;

                }

                #region "SkiaSharp"
                // The document must reach Close for its pages to be written to the file.
                using (var pdfDoc = SKDocument.CreatePdf(result, 72))
                {
                    foreach (ChartInformation item in list)
                    {
                        lastPage--;
                        // A fresh list per page, so series from the previous page never reach this
                        // one.
                        chartInformation = new List<ChartInformation>();

                        // Titles are compared with DiaryType enum names. For blood pressure, both
                        // objects are renamed in place (the caller's objects) so Translate yields
                        // "Sistólica" and "Diastólica" in the header, and both lines share one
                        // chart.
                        if (item.InformationTitle == DiaryType.BloodPressure.ToString())
                        {
                            item.InformationTitle = "Systolic";
                            extraInformation.InformationTitle = "Diastolic";
                            chartInformation.Add(item);
                            chartInformation.Add(extraInformation);
                            _typeInformation = ChartInformations.BloodPressure;
                        }
                        else
                        {
                            // Sleep entries are listed as hours and minutes; every other title
                            // uses the plain value-and-unit list.
                            if (item.InformationTitle == DiaryType.Sleep.ToString())
                            {
                                _typeInformation = ChartInformations.Sleep;
                            }
                            else
                            {
                                _typeInformation = ChartInformations.ManyLines;
                            }
                            chartInformation.Add(item);
                        }

                        //generate data for vertical static values
                        MinVerticalChart = item.MinValue;
                        MaxVerticalChart = item.MaxValue;
                        // The scale comes from item alone, even on a blood pressure page. Example:
                        // MaxValue 73 and MinValue 0 give a 0 to 100 axis labelled every 10.
                        FillVerticalStaticValues(MaxVerticalChart, MinVerticalChart);

                        using (var pdfPageCanvas = pdfDoc.BeginPage(PaperWidth, PaperHeight))
                        {
                            // Besides giving the range for the data check, this refreshes
                            // _beginDate and _endDate for Year and ThreeMonths before DrawHeader
                            // prints them.
                            GetDays(out DateTime firstDay, out DateTime lastDay);
                            // isEmpty is true when at least one entry falls inside the range; only
                            // then are the chart and list drawn, otherwise the page shows "Não há
                            // dados".
                            var isEmpty = item.Informations.Any(arg => arg.RegisterDate.Date.CompareTo(firstDay.Date) >= 0 && arg.RegisterDate.Date.CompareTo(lastDay.Date) <= 0);

                            pdfPageCanvas.Clear(SKColors.White);

                            DrawHeader(pdfPageCanvas);

                            // The footnote explaining "*" goes only on the page of the final
                            // series.
                            if (lastPage == 0)
                            {
                                DrawExtraInformation(pdfPageCanvas);
                            }

                            if (!isEmpty)
                            {
                                WriteNullMessage(pdfPageCanvas);
                            }
                            else
                            {
                                CreateChartBorders(pdfPageCanvas);
                                CompleteLeftInformations(pdfPageCanvas);
                                DrawLinesAndHorizontalInformations(pdfPageCanvas);
                                // WriteTextBoxes may end this page and begin new ones inside the
                                // document, so header and footnote are drawn on this canvas first.
                                WriteTextBoxes(pdfPageCanvas, pdfDoc);
                            }
                        }
                        // Ends whichever page is open: this one, or the last one DrawingBoxes
                        // began while paging the entry list.
                        pdfDoc.EndPage();
                    }
                    pdfDoc.Close();
                }
                #endregion
            }
            catch (Exception)
            {
                // Any failure, from path building to drawing, is reported to the caller only as a
                // null path.
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Prints "Não há dados" centred across the page, 620 being half of PaperWidth.
        /// </summary>
        private void WriteNullMessage(SKCanvas canvas)
        {
            SKPaint paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Silver,
                TextSize = 35
            };

            float xText = 620 - paint.MeasureText("Não há dados") / 2;

            canvas.DrawText("Não há dados", xText, NullMessageVerticalPosition, paint);
        }

        private void FixInformations()
        {
            List<ChartInformation> informationsAdjusted = new List<ChartInformation>();

            foreach (var item in chartInformation)
            {
                List<SoloInformation> mediaInformations = new List<SoloInformation>();
                var informaMes = item.Informations.OrderBy(o => o.RegisterDate).GroupBy(g => g.RegisterDate.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture)).Select(s => new
                {
                    Data = s.Key,
                    Avg = s.Average(i => i.Value)
                }).ToList();

                float higher = float.MinValue;

                foreach (var medias in informaMes)
                {
                    higher = higher > medias.Avg ? higher : medias.Avg;
                }



                var informaDia = item.Informations.OrderBy(o => o.RegisterDate).GroupBy(g => g.RegisterDate.Date).Select(s => new
                {
                    Data = s.Key,
                    Avg = s.Average(i => i.Value)
                }).ToList();

                if (_typeInformation == ChartInformations.StepsAndDistance)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Rounds total up to the next value in the ladder 1, 2, 5, 10, 15, 20, 30, 50, 100, 150,
        /// 200, 300, 500, … 200000, and keeps larger totals as they are. Example: 73 becomes 100,
        /// 0.4 becomes 1, 250000 stays 250000.
        /// </summary>
        private void FillVerticalStaticValues(float total, float min)
        {
            if (total <= 1)
            {
                MaxVerticalChart = 1;
            }
            else if (total <= 2)
            {
                MaxVerticalChart = 2;
            }
            else if (total <= 5)
            {
                MaxVerticalChart = 5;
            }
            else if (total <= 10)
            {
                MaxVerticalChart = 10;
            }
            else if (total <= 15)
            {
                MaxVerticalChart = 15;
            }
            else if (total <= 20)
            {
                MaxVerticalChart = 20;
            }
            else if (total <= 30)
            {
                MaxVerticalChart = 30;
            }
            else if (total <= 50)
            {
                MaxVerticalChart = 50;
            }
            else if (total <= 100)
            {
                MaxVerticalChart = 100;
            }
            else if (total <= 150)
            {
                MaxVerticalChart = 150;
            }
            else if (total <= 200)
            {
                MaxVerticalChart = 200;
            }
            else if (total <= 300)
            {
                MaxVerticalChart = 300;
            }
            else if (total <= 500)
            {
                MaxVerticalChart = 500;
            }
            else if (total <= 1000)
            {
                MaxVerticalChart = 1000;
            }
            else if (total <= 1500)
            {
                MaxVerticalChart = 1500;
            }
            else if (total <= 2000)
            {
                MaxVerticalChart = 2000;
            }
            else if (total <= 3000)
            {
                MaxVerticalChart = 3000;
            }
            else if (total <= 5000)
            {
                MaxVerticalChart = 5000;
            }
            else if (total <= 10000)
            {
                MaxVerticalChart = 10000;
            }
            else if (total <= 15000)
            {
                MaxVerticalChart = 15000;
            }
            else if (total <= 20000)
            {
                MaxVerticalChart = 20000;
            }
            else if (total <= 30000)
            {
                MaxVerticalChart = 30000;
            }
            else if (total <= 50000)
            {
                MaxVerticalChart = 50000;
            }
            else if (total <= 100000)
            {
                MaxVerticalChart = 100000;
            }
            else if (total <= 200000)
            {
                MaxVerticalChart = 200000;
            }
            else
            {
                MaxVerticalChart = total;
            }

            // Example: Max 100 with MinVerticalChart 20 gives a step of 8. The field is used, not
            // the min argument, so callers set MinVerticalChart first.
            DistanceVerticalInformations = (MaxVerticalChart - MinVerticalChart) / 10;
        }

        /// <summary>
        /// Draws one page for the series, scale and type given to the constructor, with a Calendar
        /// range from beginDate to endDate. Unlike DrawCharts it skips the empty-data check. The
        /// method contains no await, so all drawing is done before the task is returned.
        /// </summary>
        public async Task<string> DrawChart(string name, DateTime beginDate, DateTime endDate)
        {
            // GetDays reads these three fields, so they are set before any drawing asks for the
            // range.
            _periodFilter = Circle.Calendar;
            _beginDate = beginDate;
            _endDate = endDate;

            try
            {
                string result = "";

                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        string iOSdocumentsPath = Path.Combine(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library"), (name.Replace(" ", ".").Replace(",", ".").Replace("/", ".") + ".pdf"));
                        result = iOSdocumentsPath;
                        break;
                    case Device.Android:
                        string androidPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), (name.Replace(" ", ".").Replace(",", ".").Replace("/", ".") + ".pdf"));
                        result = androidPath;
                        break;
                }

                #region "SkiaSharp"
                using (var pdfDoc = SKDocument.CreatePdf(result, 72))
                {
                    using (var pdfPageCanvas = pdfDoc.BeginPage(PaperWidth, PaperHeight))
                    {
                        pdfPageCanvas.Clear(SKColors.White);
                        CreateChartBorders(pdfPageCanvas);
                        CompleteLeftInformations(pdfPageCanvas);
                        DrawLinesAndHorizontalInformations(pdfPageCanvas);
                        DrawHeader(pdfPageCanvas);
                        DrawExtraInformation(pdfPageCanvas);
                        // Runs after DrawLinesAndHorizontalInformations, which creates the shared
                        // paints that the legend strokes with.
                        WriteTextBoxes(pdfPageCanvas, pdfDoc);
                    }
                    pdfDoc.EndPage();
                    pdfDoc.Close();
                }
                #endregion

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Prints the footnote for the "*" that DrawingBoxes appends to entries not yet synced.
        /// </summary>
        private static void DrawExtraInformation(SKCanvas canvas)
        {
            SKPaint textPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Black,
                TextSize = 12f,
                TextAlign = SKTextAlign.Right
            };

            var informationWidth = textPaint.MeasureText("* dados não sincronizados");

            // With right alignment the text ends at x = 1240 − width − 100; y 1694 is 60 units
            // above the bottom edge.
            canvas.DrawText("* dados não sincronizados", PaperWidth - informationWidth - 100, 1694, textPaint);
        }

        private string TranslateTitle(string type)
        {
            switch (type)
            {
                case "Water": return "Água";
                case "Weight": return "Peso";
                case "PhysicalExercises": return "Exercícios Físicos";
                case "Glucose": return "Glicose";
                case "Systolic": return "Pressao";
                case "Diastolic": return "Pressao";
                case "Sleep": return "Sono";
                case "Temperature": return "Temperatura";
                case "HeartRate": return "Frequência Cardíaca";
                case "Steps": return "Passos";
                case "Distance": return "Distance";
                case "BloodPressure": return "Pressão";
                default: return "";
            }
        }

        /// <summary>
        /// Maps series titles to the Portuguese labels shown in the header; any other title,
        /// "BloodPressure" included, gives an empty string, so a blood pressure series gets its
        /// header names only after DrawCharts renames it to Systolic and Diastolic.
        /// </summary>
        private string Translate(string type)
        {
            switch (type)
            {
                case "Water": return "Água";
                case "Weight": return "Peso";
                case "PhysicalExercises": return "Exercícios Físicos";
                case "Glucose": return "Glicose";
                case "Systolic": return "Sistólica";
                case "Diastolic": return "Diastólica";
                case "Sleep": return "Sono";
                case "Temperature": return "Temperatura";
                case "HeartRate": return "Frequência Cardíaca";
                case "Steps": return "Passos";
                case "Distance": return "Distance";
                default: return "";
            }
        }

        /// <summary>
        /// Writes a header and the month-by-month entry list, with no chart, for whatever series
        /// and type the instance holds, to a fixed path. Returns that path, or null if anything
        /// throws.
        /// </summary>
        public string WriteReport()
        {
            try
            {
                var path = System.IO.Path.Combine(new[] { "storage/emulated/0/MySaude.pdf" });

                using (var pdfDoc = SKDocument.CreatePdf(path, 72))
                {
                    using (var pdfPageCanvas = pdfDoc.BeginPage(PaperWidth, PaperHeight))
                    {
                        pdfPageCanvas.Clear(SKColors.White);
                        DrawHeader(pdfPageCanvas);
                        // The legend inside WriteTextBoxes strokes with the shared paints; with no
                        // chart drawn, they are created here instead.
                        FillUtilsPaints();
                        // Without a chart, the legend and list start at GraphVerticalEnd (230)
                        // instead of below the plot.
                        WriteTextBoxes(pdfPageCanvas, pdfDoc, GraphVerticalEnd);
                    }
                    pdfDoc.EndPage();
                    pdfDoc.Close();
                }

                return path;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Draws the x axis along the baseline (y 580, x 180 to 1000) and then the y axis at x 180
        /// from the top (230) down to the baseline.
        /// </summary>
        private void CreateChartBorders(SKCanvas canvas)
        {
            SKPath path = new SKPath();
            path.MoveTo(GraphHorizontalStart, GraphVerticalStart);
            path.LineTo(GraphHorizontalEnd, GraphVerticalStart);
            SKPaint paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = SKColor.Parse("#eeeeee"),
                StrokeWidth = 4
            };
            canvas.DrawPath(path, paint);

            path = new SKPath();
            path.MoveTo(GraphHorizontalStart, GraphVerticalEnd);
            path.LineTo(GraphHorizontalStart, GraphVerticalStart);
            paint.Color = SKColor.Parse("#cfcfcfcf");
            canvas.DrawPath(path, paint);
        }

        /// <summary>
        /// Writes the value labels on the y axis and a faint guideline across the plot for each
        /// one. Example with a 0 to 100 scale and step 10: distance is 1000, i runs from 10000 to
        /// 0, giving 11 labels placed 350 / (100 / 10) = 35 units apart from y 243 to 593.
        /// </summary>
        private void CompleteLeftInformations(SKCanvas canvas)
        {
            SKPath pathGuideline = new SKPath();
            SKPaint pathPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = SKColor.Parse("#eeeeee"),
                StrokeWidth = 1,
            };
            SKPaint textPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColor.Parse("#cfcfcfcf"),
                TextSize = 20,
                TextAlign = SKTextAlign.Right
            };

            int posMultiplier = 0;
            float total = MaxVerticalChart - MinVerticalChart;
            // Values are scaled by 100 and handled as ints so that fractional steps such as 0.1
            // still loop reliably; a step below 0.01 is raised to 0.01.
            int distance = Math.Max(1, (int)((DistanceVerticalInformations) * 100));

            for (int i = (int)(MaxVerticalChart * 100); i >= ((int)MinVerticalChart * 100); i -= distance)
            {
                float informationValue = i / 100f;
                // Labels are right-aligned at x 145, 35 left of the axis; the +13 lowers the text
                // baseline so it sits level with its guideline.
                canvas.DrawText(informationValue.ToString(), GraphHorizontalStart - 35, (GraphVerticalEnd + ((350 / (total / DistanceVerticalInformations)) * posMultiplier) + 13), textPaint);

                // With a minimum of 0 the bottom label gets no guideline because the x axis
                // already marks it; posMultiplier only advances after a guideline, so it counts
                // the rows placed.
                if (i > MinVerticalChart)
                {
                    pathGuideline.MoveTo(GraphHorizontalStart, GraphVerticalEnd + ((350 / (total / DistanceVerticalInformations)) * posMultiplier));
                    pathGuideline.LineTo(GraphHorizontalEnd, GraphVerticalEnd + ((350 / (total / DistanceVerticalInformations)) * posMultiplier));
                    canvas.DrawPath(pathGuideline, pathPaint);
                    posMultiplier++;
                }
            }
        }

        /// <summary>
        /// Adds one group's average, minimum and maximum to the shared paths and marks each with a
        /// dot. The first call moves to x 180 and returns distance unchanged; later calls draw to
        /// 180 + distance and return distance plus graphElementsDistance. Example with 4 groups and
        /// a step of 205: points at x 180, 385, 590 and 795.
        /// </summary>
        float DrawLine(float informationValue, float informationValueMin, float informationValueMax, string horizontalInformation, float distance, float graphElementsDistance, float proportion, bool firstTime, SKCanvas canvas, bool writing)
        {
            // Values become offsets above the scale minimum; proportion turns them into height
            // above the baseline. Example: proportion 3.5, minimum 0 and value 40 give y = 580 −
            // 140 = 440.
            var verticalInformation = informationValue - MinVerticalChart;
            var verticalInformationMin = informationValueMin - MinVerticalChart;
            var verticalInformationMax = informationValueMax - MinVerticalChart;

            if (!firstTime)
            {
                pathAvg.LineTo((GraphHorizontalStart + distance), GraphVerticalStart - (verticalInformation * proportion));
                pathMin.LineTo((GraphHorizontalStart + distance), GraphVerticalStart - (verticalInformationMin * proportion));
                pathMax.LineTo((GraphHorizontalStart + distance), GraphVerticalStart - (verticalInformationMax * proportion));
                canvas.DrawCircle((GraphHorizontalStart + distance), GraphVerticalStart - (verticalInformation * proportion), InformationsCircleRadius, paintCircleChart);
                canvas.DrawCircle((GraphHorizontalStart + distance), GraphVerticalStart - (verticalInformationMin * proportion), InformationsCircleRadius, paintCircleChart);
                canvas.DrawCircle((GraphHorizontalStart + distance), GraphVerticalStart - (verticalInformationMax * proportion), InformationsCircleRadius, paintCircleChart);

                if (writing)
                {
                    // The x label is written only for the first series, at y 620 under the axis,
                    // shifted 20 left of its point.
                    canvas.DrawText(horizontalInformation, (GraphHorizontalStart + distance) - 20, 620, textPaintChartinformations);
                }

                distance += graphElementsDistance;
            }
            else
            {
                if (writing)
                {
                    canvas.DrawText(horizontalInformation, GraphHorizontalStart - 20, 620, textPaintChartinformations);
                }
                pathAvg.MoveTo(GraphHorizontalStart, GraphVerticalStart - (verticalInformation * proportion));
                pathMin.MoveTo(GraphHorizontalStart, GraphVerticalStart - (verticalInformationMin * proportion));
                pathMax.MoveTo(GraphHorizontalStart, GraphVerticalStart - (verticalInformationMax * proportion));
                canvas.DrawCircle(GraphHorizontalStart, GraphVerticalStart - (verticalInformation * proportion), InformationsCircleRadius, paintCircleChart);
                canvas.DrawCircle(GraphHorizontalStart, GraphVerticalStart - (verticalInformationMin * proportion), InformationsCircleRadius, paintCircleChart);
                canvas.DrawCircle(GraphHorizontalStart, GraphVerticalStart - (verticalInformationMax * proportion), InformationsCircleRadius, paintCircleChart);
                firstTime = false;
            }
            return distance;
        }
        /// <summary>
        /// Shared by FillUtilsPaints, DrawLine, DrawLinesAndHorizontalInformations and the legends:
        /// the paints are recoloured per series or legend row, and the paths are recreated per
        /// series.
        /// </summary>
        SKPaint paintAvg;
        SKPaint paintMax;
        SKPaint paintMin;
        SKPath pathAvg;
        SKPath pathMin;
        SKPath pathMax;
        SKPaint paintCircleChart;
        SKPaint textPaintChartinformations;
        /// <summary>
        /// Plots each series as three lines (average dashed, maximum thick, minimum thin), grouping
        /// its in-range entries by hour, day, week or month according to the span of the period.
        /// </summary>
        private void DrawLinesAndHorizontalInformations(SKCanvas canvas)
        {
            DateTime firstDay, lastDay;

            var total = MaxVerticalChart - MinVerticalChart;
            //350 = full height of the chart
            var proportion = (350 / total);
            bool firstTime = true;
            bool setWidth = true;
            // Starts as the full 820-unit width; the first series divides it by its group count.
            float distance = GraphHorizontalEnd - GraphHorizontalStart;
            int totalDays = GetDays(out firstDay, out lastDay);

            // The paints are rebuilt on every call, so colours from an earlier page do not carry
            // over.
            FillUtilsPaints();

            foreach (var item in chartInformation)
            {
                pathAvg = new SKPath();
                pathMax = new SKPath();
                pathMin = new SKPath();
                paintCircleChart.Color = item.Color;

                // Span of 0 days groups by hour; exactly 6 by weekday and day; 1 to 20 otherwise
                // by day; 21 to 56 by week; above 56 by month and year, which covers the Year and
                // ThreeMonths periods. Sorting before grouping keeps the groups in date order,
                // since GroupBy returns them in the order first seen.
                var val = item.Informations.Where(arg => arg.RegisterDate.Date.CompareTo(firstDay.Date) >= 0
                                                      && arg.RegisterDate.Date.CompareTo(lastDay.Date) <= 0).OrderBy(o => o.RegisterDate).GroupBy(g => {
                                                          // The week branch pairs the week start with
                                                          // the week start plus 6, so entries in the same
                                                          // week share one key.
                                                          return totalDays > 0 ? (totalDays == 6 ? g.RegisterDate.ToString("ddd dd/MM", System.Globalization.CultureInfo.CurrentCulture) :
                                                                        totalDays > 20 ? (totalDays > 56 ? g.RegisterDate.ToString("MMM/yyyy", System.Globalization.CultureInfo.CurrentCulture) :
                                                                                          g.RegisterDate.StartOfWeek(DayOfWeek.Sunday).ToString("dd/MM") + " a " + g.RegisterDate.StartOfWeek(DayOfWeek.Sunday).AddDays(6).ToString("dd/MM")
                                                                                          ) : g.RegisterDate.ToString("dd/MMM", System.Globalization.CultureInfo.CurrentCulture)) :
                                                                       g.RegisterDate.ToString("HH:00", System.Globalization.CultureInfo.CurrentCulture);
                                                      }).Select(s =>
                                                      new
                                                      {
                                                          Data = s.Key,
                                                          Avg = s.Average(i => i.Value),
                                                          Max = s.Max(i => i.Value),
                                                          Min = s.Min(i => i.Value)
                                                      }).ToList();
                //seta largura do caminho de acordo com a quantidade de dados no período sendo setado
                if (setWidth)
                {
                    // Only the first series sets the step and writes x labels; later series reuse
                    // that step, so their points fall on the same x positions when their group
                    // counts match.
                    distance = distance / val.Count();
                }

                float distanceAvg = distance;

                foreach (var d in val)
                {
                    distanceAvg = DrawLine(d.Avg, d.Min, d.Max, d.Data, distanceAvg, distance, proportion, firstTime, canvas, setWidth);
                    firstTime = false;
                }
                // All three lines of a series take its colour; the legend may later recolour these
                // same paints.
                paintAvg.Color = paintMax.Color = paintMin.Color = item.Color;

                canvas.DrawPath(pathAvg, paintAvg);
                canvas.DrawPath(pathMax, paintMax);
                canvas.DrawPath(pathMin, paintMin);

                // Reset so that the next series starts with a move instead of a line from the
                // previous series' last point.
                firstTime = true;
                setWidth = false;

                // For steps and distance, only the first series is plotted.
                if (_typeInformation == ChartInformations.StepsAndDistance)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Creates the shared line, dot and label paints. The average line is dashed 7 on, 7 off;
        /// no line colour is set here, so callers assign one before stroking.
        /// </summary>
        private void FillUtilsPaints()
        {
            paintMax = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 3,
            };
            paintCircleChart = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 4,
            };
            paintAvg = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 3,
                PathEffect = SKPathEffect.CreateDash(new[] { 7.0f, 7.0f }, 0),
            };
            paintMin = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 1
            };
            textPaintChartinformations = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Black,
                TextSize = 11f
            };
        }

        /// <summary>
        /// Returns the whole days between the first and last day of the active period and gives
        /// both days back. Year covers the 12 calendar months ending with the current one, and
        /// ThreeMonths the 3 months ending with it: if today falls in June, ThreeMonths runs from 1
        /// April to 30 June. Calendar uses the stored dates. Any other period leaves both at the
        /// default DateTime and returns 0.
        /// </summary>
        int GetDays(out DateTime firstDay, out DateTime lastDay)
        {
            firstDay = new DateTime();

            lastDay = new DateTime();

            switch (_periodFilter)
            {
                case Circle.Year:
                    firstDay = new DateTime(DateTime.Today.AddMonths(-11).Year, DateTime.Today.AddMonths(-11).Month, 1);
                    // These writes are how the header learns the range for Year and ThreeMonths.
                    _beginDate = firstDay;

                    lastDay = firstDay.AddMonths(12).AddDays(-1);

                    _endDate = lastDay;
                    break;
                case Circle.ThreeMonths:
                    firstDay = new DateTime(DateTime.Today.AddMonths(-2).Year, DateTime.Today.AddMonths(-2).Month, 1);
                    _beginDate = firstDay;

                    lastDay = firstDay.AddMonths(3).AddDays(-1);

                    _endDate = lastDay;
                    break;
                case Circle.Calendar:
                    firstDay = _beginDate;
                    lastDay = _endDate;
                    break;
            }

            return (int)(lastDay - firstDay).TotalDays;
        }

        private object GetFilterData(ChartInformation graph)
        {
            DateTime firstDayOfMonth;

            if (_periodFilter == Circle.Year)
            {
                firstDayOfMonth = new DateTime(DateTime.Today.AddMonths(-11).Year, DateTime.Today.AddMonths(-11).Month, 1);

                return graph.Informations.Where(arg => arg.RegisterDate.CompareTo(firstDayOfMonth) >= 0).OrderBy(o => o.RegisterDate).GroupBy(g => g.RegisterDate.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture)).Select(s =>
                new
                {
                    Data = s.Key,
                    Avg = s.Average(i => i.Value)
                }).ToList();
            }
            else if (_periodFilter == Circle.ThreeMonths)
            {
                firstDayOfMonth = new DateTime(DateTime.Today.AddMonths(-2).Year, DateTime.Today.AddMonths(-2).Month, 1);

                return graph.Informations.Where(arg => arg.RegisterDate.CompareTo(firstDayOfMonth) >= 0).OrderBy(o => o.RegisterDate).GroupBy(g => g.RegisterDate.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture)).Select(s =>
                new
                {
                    Data = s.Key,
                    Avg = s.Average(i => i.Value)
                }).ToList();
            }
            else
            {
                return graph.Informations.OrderBy(o => o.RegisterDate).GroupBy(g => g.RegisterDate.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture)).Select(s =>
                new
                {
                    Data = s.Key,
                    Avg = s.Average(i => i.Value)
                }).ToList();
            }
        }

        /// <summary>
        /// Draws the legend below the chart and then lists every in-range entry of all series, one
        /// block per month, starting a new page whenever a block does not fit. VerticalStart
        /// defaults to 655, below the x labels at 620.
        /// </summary>
        private void WriteTextBoxes(SKCanvas canvas, SKDocument sKDocument, float VerticalStart = 655)
        {
            GetDays(out DateTime firstDay, out DateTime lastDay);

            if (_typeInformation == ChartInformations.BloodPressure)
            {
                // Legends for Blood Pressure
                WriteSubtitlesMoreInformation(VerticalStart, canvas);
                // The blood pressure legend has two rows, so it reserves 110 units instead of 90.
                VerticalStart += 110;
            }
            else
            {
                WriteSubtitles(VerticalStart, canvas);
                VerticalStart += 90;
            }

            List<SoloInformation> information = new List<SoloInformation>();
            SKPaint monthPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Silver,
                TextSize = 16f
            };

            SKPaint infoPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColor.Parse("bcb8b7"),
                TextSize = 14f
            };

            foreach (var item in chartInformation)
            {
                foreach (var info in item.Informations)
                {
                    // Each entry is stamped with its series colour (changing the entry itself), so
                    // the merged list still knows which series a row belongs to.
                    info.Color = item.Color;
                    information.Add(info);
                }
            }

            var informationOrderedByDate = information.OrderBy(arg => arg.RegisterDate).Where(arg => arg.RegisterDate.Date.CompareTo(firstDay.Date) >= 0 && arg.RegisterDate.Date.CompareTo(lastDay.Date) <= 0).OrderBy(o => o.RegisterDate).ToList();

            // Starting from MinValue makes the first entry count as a month change; the flush it
            // triggers sees an empty list, which DrawingBoxes ignores.
            DateTime month = DateTime.MinValue;

            SKPaint pathStroke = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = SKColors.SkyBlue,
                StrokeWidth = 3
            };
            SKPath pathBox = new SKPath();

            List<SoloInformation> listByDate = new List<SoloInformation>();

            foreach (var info in informationOrderedByDate)
            {
                if (info.RegisterDate.Month != month.Month || month.Year != info.RegisterDate.Year)
                {
                    // Flushes the finished month while month still holds its date for the title.
                    // canvas and VerticalStart are passed by ref so that a page break moves later
                    // blocks to the new page.
                    DrawingBoxes(ref canvas, sKDocument, ref VerticalStart, monthPaint, infoPaint, month, pathStroke, pathBox, listByDate);
                    month = info.RegisterDate;
                    listByDate.Add(info);
                }
                else
                {
                    listByDate.Add(info);
                }
            }

            // Flushes the last month, which no month change would otherwise trigger.
            DrawingBoxes(ref canvas, sKDocument, ref VerticalStart, monthPaint, infoPaint, month, pathStroke, pathBox, listByDate);
        }

        /// <summary>
        /// Draws the two-row legend for systolic and diastolic lines in fixed colours. It recolours
        /// the shared paints, so they keep the second colour afterwards; in DrawCharts the chart
        /// lines are already drawn by then.
        /// </summary>
        private void WriteSubtitlesMoreInformation(float verticalStart, SKCanvas canvas)
        {
            SKPaint subPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Gray,
                TextSize = 8f
            };

            var subtitlePaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Silver,
                TextSize = 12f
            };

            var horizontalSub = GraphHorizontalStart - 20;
            canvas.DrawText("Legenda", horizontalSub, verticalStart, subtitlePaint);

            paintMax.Color = SKColor.Parse("#FD6766");
            paintAvg.Color = SKColor.Parse("#FD6766");
            paintMin.Color = SKColor.Parse("#FD6766");
            verticalStart += 20;
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Máximo Sistólica"), paintMax);
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Média Sistólica"), paintAvg);
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Mínimo Sistólica"), paintMin);

            paintMax.Color = SKColor.Parse("#ffa526");
            paintAvg.Color = SKColor.Parse("#ffa526");
            paintMin.Color = SKColor.Parse("#ffa526");
            verticalStart += 20;
            horizontalSub = GraphHorizontalStart - 20;
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Máximo Diastólica"), paintMax);
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Média Diastólica"), paintAvg);
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Mínimo Diastólica"), paintMin);
        }

        /// <summary>
        /// Draws one legend row with the shared paints in their current colours, which after
        /// DrawLinesAndHorizontalInformations are those of the last series plotted.
        /// </summary>
        private void WriteSubtitles(float verticalStart, SKCanvas canvas)
        {
            SKPaint subPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Gray,
                TextSize = 8f
            };

            var subtitlePaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Silver,
                TextSize = 12f
            };

            var horizontalSub = GraphHorizontalStart - 20;
            canvas.DrawText("Legenda", horizontalSub, verticalStart, subtitlePaint);

            verticalStart += 20;
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Máximo"), paintMax);
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Média"), paintAvg);
            canvas.DrawPath(WritingSub(verticalStart, ref horizontalSub, canvas, subPaint, new SKPath(), "Mínimo"), paintMin);
        }

        /// <summary>
        /// Adds a 75-unit sample line to path, writes the label 10 units after it and 2 units
        /// lower, then moves horizontalStart past the label (measured with paintAvg's text
        /// settings) plus 40 for the next sample. The caller strokes the returned path.
        /// </summary>
        private SKPath WritingSub(float verticalStart, ref float horizontalStart, SKCanvas canvas, SKPaint subPaint, SKPath path, string desc)
        {
            path.MoveTo(horizontalStart, verticalStart);
            horizontalStart += 75;
            path.LineTo(horizontalStart, verticalStart);
            horizontalStart += 10;
            canvas.DrawText(desc, horizontalStart, verticalStart + 2, subPaint);
            horizontalStart += paintAvg.MeasureText(desc) + 40;

            return path;
        }

        /// <summary>
        /// Draws one month block: a title, a rule, and a row per entry, or per pair of entries for
        /// blood pressure and steps. An empty list draws nothing. The list is cleared afterwards so
        /// the caller can refill it for the next month.
        /// </summary>
        private void DrawingBoxes(ref SKCanvas canvas, SKDocument sKDocument, ref float VerticalStart, SKPaint monthPaint, SKPaint infoPaint, DateTime date, SKPaint pathStroke, SKPath pathBox, List<SoloInformation> listByDate)
        {
            if (listByDate.Any())
            {
                // The 70 covers the title and the rule (two LineAndTitleBoxHeight). Example:
                // starting at 745 with 20 entries needs 745 + 70 + 900 = 1715, more than 1704, so
                // the block moves to a new page starting at y 290.
                if (VerticalStart + 70 + listByDate.Count() * InformationHeight > PaperHeight - 50)
                {
                    sKDocument.EndPage();
                    canvas = sKDocument.BeginPage(PaperWidth, PaperHeight);
                    VerticalStart = 290;
                }

                SKPaint texPaint = new SKPaint
                {
                    IsAntialias = true,
                    Style = SKPaintStyle.Fill,
                    TextSize = 14f
                };

                // Rows are signed with the first and last words of the logged-in user's name; a
                // one-word name prints twice.
                string[] nome = DalvaRioApplication.LoginUserInfo.Name.Split(' ');
                string primeiro = nome.First();
                string ultimo = nome.Last();
                // Title is the month name in title case, a slash and the year, in the current
                // culture.
                canvas.DrawText(Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(date.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture).ToLower()) + "/" + date.Year.ToString(), 100, VerticalStart, monthPaint);
                VerticalStart += LineAndTitleBoxHeight;
                pathBox.Dispose();
                pathBox = new SKPath();
                pathBox.MoveTo(100, VerticalStart - 10);
                pathBox.LineTo(GraphHorizontalEnd, VerticalStart - 10);
                canvas.DrawPath(pathBox, pathStroke);
                VerticalStart += LineAndTitleBoxHeight;

                switch (_typeInformation)
                {
                    // Sleep values are hours with a fraction, shown as hours and minutes: 7.5
                    // becomes "7:30" and 7.25 becomes "7:15".
                    case ChartInformations.Sleep:
                        foreach (var info in listByDate)
                        {
                            double textWidth = texPaint.MeasureText(info.Value.ToString() + info.Unit);
                            texPaint.Color = info.Color;

                            canvas.DrawText(Math.Truncate(Convert.ToDouble(info.Value)).ToString()
                                            + ":"
                                            + Math.Round((Convert.ToDouble(info.Value) - Math.Truncate(Convert.ToDouble(info.Value))) * 60).ToString(), 120, VerticalStart, texPaint);

                            // The "*" marks unsynced entries and matches the footnote from
                            // DrawExtraInformation.
                            canvas.DrawText(" - " + info.RegisterDate.ToString() + " Registrado Por " + primeiro + " " + ultimo + (!info.Synced ? "*" : " "), 120 + (float)textWidth, VerticalStart, infoPaint);
                            VerticalStart += InformationHeight;
                        }
                        break;
                    case ChartInformations.ManyLines:
                        foreach (var info in listByDate)
                        {
                            double textWidth = texPaint.MeasureText(info.Value.ToString() + info.Unit);
                            texPaint.Color = info.Color;

                            canvas.DrawText(info.Value.ToString() + info.Unit, 120, VerticalStart, texPaint);
                            canvas.DrawText(" - " + info.RegisterDate.ToString() + " Registrado Por " + primeiro + " " + ultimo + (!info.Synced ? "*" : " "), 120 + (float)textWidth, VerticalStart, infoPaint);
                            VerticalStart += InformationHeight;
                        }
                        break;
                    case ChartInformations.BloodPressure:
                        texPaint.Color = listByDate[0].Color;

                        // Reads entries i and i + 1 as one reading, so each month must hold an
                        // even count with partners next to each other after the date sort. Example
                        // row: "120 por 80" followed by the first entry's unit.
                        for (int i = 0; i < listByDate.Count(); i += 2)
                        {
                            string pressao = listByDate[i].Value + " por " + listByDate[i + 1].Value + " " + listByDate[i].Unit;
                            double textWidth = texPaint.MeasureText(pressao);

                            canvas.DrawText(pressao, 120, VerticalStart, texPaint);
                            canvas.DrawText(" - " + listByDate[i].RegisterDate.ToString() + " Registrado Por " + primeiro + " " + ultimo + (!listByDate[i].Synced ? "*" : " "), 120 + (float)textWidth, VerticalStart, infoPaint);
                            VerticalStart += InformationHeight;
                        }
                        break;
                    case ChartInformations.StepsAndDistance:
                        texPaint.Color = listByDate[0].Color;

                        for (int i = 0; i < listByDate.Count(); i += 2)
                        {
                            // Each pair is printed as the first value and unit, "em média", then
                            // the second value and unit, dated and signed from the first entry.
                            string pressao = listByDate[i].Value + " " + listByDate[i].Unit + " em média " + listByDate[i + 1].Value + " " + listByDate[i + 1].Unit;
                            double textWidth = texPaint.MeasureText(pressao);

                            canvas.DrawText(pressao, 120, VerticalStart, texPaint);
                            canvas.DrawText(" - " + listByDate[i].RegisterDate.ToString() + " Registrado Por " + primeiro + " " + ultimo + (!listByDate[i].Synced ? "*" : " "), 120 + (float)textWidth, VerticalStart, infoPaint);
                            VerticalStart += InformationHeight;
                        }
                        break;
                }

                listByDate.Clear();
                // Leaves a 20-unit gap before the next month block.
                VerticalStart += 20;
            }
        }

        /// <summary>
        /// Draws the page header: the embedded logo, resized to 250 by 120 at (155, 50), left of a
        /// divider at x 620, and on the right at x 680 the heading, the date range, the series
        /// names at y 115 and the user's name at y 140.
        /// </summary>
        private void DrawHeader(SKCanvas canvas)
        {
            SKPaint paintLine = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = SKColors.SkyBlue,
                StrokeWidth = 2
            };

            SKPaint textPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = SKColors.Silver,
                TextSize = 20
            };

            string resourceID = "DalvaRio.Resources.MyLogoHeader.png";

            // Decodes the embedded resource named by resourceID.
            using (Stream stream = this.GetType().GetTypeInfo().Assembly.GetManifestResourceStream(resourceID))
            {
                var bitmapPNG = SKBitmap.Decode(stream);
                bitmapPNG = bitmapPNG.Resize(new SKImageInfo(250, 120), SKBitmapResizeMethod.Hamming);
                canvas.DrawBitmap(bitmapPNG, 155, 50);
            }

            canvas.DrawText("Histórico de Registros", 680, 65, textPaint);
            // Prints the stored dates, so GetDays must already have run for the Year and
            // ThreeMonths periods.
            canvas.DrawText("De " + _beginDate.ToString("dd/MM/yyyy") + " a " + _endDate.ToString("dd/MM/yyyy"), 680, 90, textPaint);
            canvas.DrawText(DalvaRioApplication.LoginUserInfo.Name, 680, 140, textPaint);
            textPaint.Color = SKColors.SkyBlue;
            textPaint.FakeBoldText = true;

            float width = 0;

            // Steps and distance show only the first series' name.
            if (_typeInformation == ChartInformations.StepsAndDistance)
            {
                textPaint.Color = chartInformation[0].Color;
                canvas.DrawText(Translate(chartInformation[0].InformationTitle), 680, 115, textPaint);
            }
            else
            {
                // Names are joined by ", ", each in its series colour; a blood pressure page reads
                // "Sistólica, Diastólica".
                foreach (var item in chartInformation)
                {
                    if (width == 0)
                    {
                        textPaint.Color = item.Color;
                        canvas.DrawText(Translate(item.InformationTitle), 680, 115, textPaint);
                        width = width + textPaint.MeasureText(Translate(item.InformationTitle));
                    }
                    else
                    {
                        canvas.DrawText(", ", 680 + width, 115, textPaint);
                        width = width + textPaint.MeasureText(", ");
                        textPaint.Color = item.Color;
                        canvas.DrawText(Translate(item.InformationTitle), 680 + width, 115, textPaint);
                    }
                }
            }

            SKPath linePath = new SKPath();
            linePath.MoveTo(620, 25);
            linePath.LineTo(620, 175);
            canvas.DrawPath(linePath, paintLine);
        }
    }
}
