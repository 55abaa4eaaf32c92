/*
 * Finishes the valuation of the current booklet: it records page navigation timing, locks the
 * scoring grid, writes the booklet's PDF with the saved page annotations burned in, and then saves
 * the new status. The method runs in one order. First it writes navigation data and stops the
 * timer. Then it opens the source PDF, applies each page's annotation XMP and saves a uniquely
 * named copy under the temp folder. Last, it passes that path to the status save and refreshes the
 * host window's valuated-count text. Any failure while placing, loading, burning or saving throws
 * before the status is written.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using DevExpress.Xpf.Grid;
using ePen.Models;
using GdPicture14;

namespace ePen.Views
{
    /// <summary>
    /// Interaction logic for BookletHolderView.xaml
    /// </summary>
    public partial class BookletHolderView : UserControl
    {
        /// <summary>
        /// Returns the record count from SaveBookletStatusAsync, not from the navigation save. It
        /// reads _CurrentBooklet, its ValuationBooklet.Booklet.FilePath and
        /// Globals.CurrentValuator.CurrentSetting, so these must be set before the call. The
        /// control must be hosted in a MainWindow for the final counter update.
        /// </summary>
        private async Task<int> SaveValuationAsync(AllotedBookletStatuses status, string comments, BookletSubmissionTypes submissionType)
        {
            // Closes out timing for the page being left (_PreviousPageNo), covering the span from
            // _CurrentPageLoadedOn to now, and adds it through AddPageNavigationDetails.
            AddPageNavigationDetails(GetPageNavigationDetails(_PreviousPageNo, false, _CurrentPageLoadedOn, DateTime.Now));
            // A second model is built from the same arguments for the async save below.
            // DateTime.Now is read again here, so its end time can differ by a few ticks from the
            // one added above.
            AllotedBookletPageNavigationModel pgNavigation = GetPageNavigationDetails(_PreviousPageNo, false, _CurrentPageLoadedOn, DateTime.Now);

            // This count is kept only until the status save replaces it further down.
            int affectedRecordsCount = await SavePageNavigationDetailsAsync(pgNavigation);
            // The timer is stopped and grid editing is turned off before the slow PDF work, so no
            // marks can change while the booklet is being written. Nothing in this method turns
            // editing back on, including when it throws.
            this.StopTimer();
            dgdcScoringMarks.View.AllowEditing = false;

            // The "ddMMMyyyy" pattern gives a two-digit day, the month's abbreviated name in the
            // current culture, and a four-digit year, so each day's uploads go to their own
            // folder.
            string folderDate = DateTime.Now.ToString("ddMMMyyyy");
            // The layout is <temp>/ePen/Uploads/<examination code>/<subject code>/<day folder>.
            // Path.Combine throws ArgumentNullException if any part is null, so the examination
            // and subject codes must be present.
            string fileDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ePen", "Uploads", Globals.CurrentValuator.CurrentSetting.ExaminationCode, _CurrentBooklet.SubjectCode, folderDate);
            // A fresh Guid makes every save produce a new file, even for the same booklet on the
            // same day. For example, booklet code "B12" gives "B12_" followed by a 36-character
            // hyphenated Guid and ".pdf".
            string fileName = _CurrentBooklet.BookletCode + "_" + Guid.NewGuid().ToString() + ".pdf";
            // This full path is passed to the status save whether or not the PDF block below
            // writes a file there.
            string filePath = System.IO.Path.Combine(fileDirectory, fileName);
            // CreateDirectory builds every missing level of the path in one call.
            if (!System.IO.Directory.Exists(fileDirectory)) System.IO.Directory.CreateDirectory(fileDirectory);

            // One status variable is reused for each GdPicture call, so after each call it holds
            // only that call's result.
            GdPictureStatus gdStatus = GdPictureStatus.OK;
            // The using declaration closes the manager and releases the source booklet file on
            // every path out of this method, a failed open or a thrown status among them.
            using AnnotationManager oAnnotationManager = new AnnotationManager();
            // Both conditions must hold for any PDF work to happen. If the file fails to open or
            // has zero pages, the whole block is skipped and no file is written at filePath, yet
            // the status save further down still runs with that path.
            if (oAnnotationManager.InitFromFile(_CurrentBooklet.ValuationBooklet.Booklet.FilePath) == GdPictureStatus.OK && oAnnotationManager.PageCount > 0)
            {
                // Annotations are fetched per booklet code, subject code and valuation type code,
                // so a booklet valued under another valuation type does not share these marks.
                var annotations = await GetAnnotationsAsync(_CurrentBooklet.BookletCode, _CurrentBooklet.SubjectCode, _CurrentBooklet.ValuationTypeCode);
                // With a null or empty result, no marks are applied, but the PDF is still saved
                // below as an unannotated copy of the source. Count() walks the whole sequence.
                if (annotations != null && annotations.Count() > 0)
                {
                    // This string is swapped in for the tick placeholder token in each
                    // annotation's text.
                    var tick = "iVBORw0KGgoAAAANSUhEUgAAAgAAAAHKCAYAAAB14/O1AAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAAEnQAABJ0Ad5mH3gAABGSSURBVHhe7d1hjh23sQZQbyt/DHlj2Vk2FiBx3A4FyxJHc293s/iRfQ7w4QHJgy1x7u0ii9WTXwBgN//+9dd//OfLl39JP//98uWfbakAYA9H8f/9t99+l4/TlgoA9nCcbHsFT/7KsUFqywUA61P8P4/iD8BWFP/Po/gDsJVjqK1X8OSvGPoDYCuK/+dR/AHYiuL/eRR/ALbhNb/XcmyQ2pIBwNoU/9ei+AOwDcX/9bQlA4C1Kf6vx+t+AGzBO/6vR/EHYAuK/+tR/AHYguL/erzuB8AWFP/Xo/gDsAW/4Of1KP4AbEHxfz3e9QdgC4r/61H8AdiC4v9e2rIBwLp6BU4+jtf9AFia3+73fhR/AJam+L8fxR+ApSn+78frfgAsTfF/P4o/AEtT/N+P1/0AWJri/34UfwCW5vf6n0tbPgBYj+J/Lib+AViW4n8uij8Ay1L8z0XxB2BZiv+5HOvWlhAA1qL4n4viD8CyFP9z8bofAMvyP+d7Loo/AMtS/M/H0B8AS1L8z0fxB2BJiv/5KP4ALEnxPx8T/wAsSfE/H8UfgCUp/udzrF1bRgBYh+J/Poo/AEtS/K+lLSMArEPxvxYT/wAsR/G/FsUfgOUo/tdi4h+A5Sj+16L4A7Acxf9ajvVrSwkAa1D8r0XxB2A5iv/1GPoDYCmK//Uo/gAsRfG/HsUfgKUo/tdj4h+ApSj+13OsYVtOAMin+F+P4g/AUhT/e9KWEwDyKf73xNAfAMtQ/O+J4g/AMhT/e2LiH4BlKP73RPEHYBmK/z051rEtKQBkU/zvS1tSAMh2tKt7hUzej6E/AJag+N8XxR+AJSj+98XQHwBLUPzvi+IPwBIU//ti4h+AJSj+96YtKwDkUvzvjaE/AOIdxapXxORcFH8A4in+98bQHwDxFP97o/gDEE/xvzcm/gGIp/jfn7a0AJBJ8b8/x5q25QWAPIr//VH8AYjXK2ByPob+AIjXK2ByPob+AIh3FKteEZNzUfwBiKf435+2tACQSfG/P4b+AIim+N8fxR+AaP6X/e6PiX8Aoin+98fQHwDRFP8xacsLAHn8lr8xce8PQCzFf0wUfwBiKf5jYugPgFiK/5gY+gMgluI/Joo/ANF6xUuux70/ALH8lr8xUfwBiKX4j4mhPwBiKf5j4t4fgFh+y9+YKP4AxFL8x6UtMQBkUfzHxdAfAJG86z8uhv4AiKT4j4viD0AkxX9cDP0BEKtXuOSetCUGgCze9R8XQ38ARFL8x8W9PwCRvO43Loo/AJEU/3Ex9AdAJMV/bNz7AxDH635jo/gDEEfxHxv3/gDEUfzHxr0/AJF6RUvuieIPQCTv+o+Ne38A4ij+Y6P4AxDH635jY+gPgDiK/9i49wcgjon/8WlLDQAZFP/xce8PQBTFf3wUfwDimPgfG0N/AMRR/MfG0B8AcUz8j09bagDIoPiPj3t/AKIY+hsf9/4ARFH8x8e9PwBxegVL7oviD0AcE//j494fgCiK//go/gBEMfE/Pob+AIii+I+Pe38Aopj4r0lbbgCYT/GviXt/AKL0ipXcG/f+AEQx8T8+7v0BiGLoryZtuQFgPsW/Ju79AYhh6K8m7v0BiKH410TxByBKr1jJvTH0B0AUE/81ce8PQAxDfzVR/AGIofjXxL0/ADEM/dXEvT8AMRT/umj9AxDD0F9NFH8AYij+NXHvD0AMQ381ce8PQAz3/nVpSw4Acyn+dXHvD0CMXqGS++PeH4AYhv5q4t4fgBiG/urSlhwA5lL86+LeH4AIhv7q4t4fgBi9QiX3x70/ADEM/dWlLTkAzOXevy7u/QGIoPjXxb0/ABEM/dXFvT8AMXqFSsakLTkAzGXory7u/QGI4N6/Lu79AYjg3r8u7v0BiKD416YtOwDM1StSMibu/QGIYOivLu79AYhg6K8u7v0BiODevzZt2QFgHsW/Nu79AYjg3r8u7v0BiODevy7u/QGIoPjXRusfgOnc+9dG8QcgQq9IyZi49wcggqG/2rRlB4B53PvXRusfgOnc+9dG6x+ACL0iJWPilT8AIrj3r01bdgCYx71/bdz7AzCde//auPcHYDrFvzbu/QGI4N6/Nm3ZAWAe9/61ce8PwHRa/7Vx7w/AdIp/bdz7AxDBvX9ttP4BmM69f220/gGYTuu/Nlr/AEyn+NenLT0AzOPevzbu/QGYzr1/bdz7AzCd1n9t3PsDMJ3iXx+tfwCmc+9fG8UfgOnc+9dG6x+A6bT+69OWHgDmUPzro/UPwHTu/WvjlT8ApnPvXxv3/gBMp/VfH61/AKbrFSgZF61/AKZz718brX8ApnPvX5+29AAwh3v/+rj3B2C6XoGScXHvD8B07v1r494fgOm0/uuj9Q/AVIp/fbT+AZhO6782Wv8ATOeVv/q0pQeAObT+6+PeH4DpegVKxsW9PwDTufevT1t6AJjDvX99tP4BmMq9f320/gGYTuu/Nl75A2A6rf/6aP0DMJXWf320/gGYrlegZFy0/gGYTuu/Pm3pgURHS/SOHA/Xr//3StofC251fDZ7BUrG5Vjztvywjm+L2l05WmFf/+/Z9L5kO+ZYp/ajgFv0PmcyLsfzqi09rOdJBTcxx/o7QXAH3+X6tKWHdR0n0d6HW+riJMEVvsP1sXFnG8eH2QliflwL8K7ju9v7LMm4+J6yJSeJ+XEtwDts3OvTlh7240SREacMPmPDXh+bcx7BySIjHjj02KjXx6acR/GQyYhrAb7X+5zIuBzfwbb08BxH4dENyIgTCAet//rYgPNoHjoZ0Q14Nl25+th4wx88fHLiofRMvc+CjIvWP3zHlUBGdAOexfeuPr5f0OFKICe6AfvTfauP7xX8hIdSTnQD9tb7mcu4aP3Di7Qmc+LUsh/fr/q0pQde4UogJ7oB+/C9qo/vDpzgSiArugFr832qj9Y/XKRlmRMPtHX5HtWnLT1whdZlVrQ11+L7Ux/fEbiRFmZWXAmswfemPjplMICHWVaOB52TTjat//q0pQdG8FDLik1AJq3/+vguQAEPt6y4EsiiW1Yf3wEo5CGXFVcCOXTJ6tOWHqhyFBwPu6zYBMylO1Yfn3mYyCYgK9qhc+iK1cdnHQI4+WTl2JS1Hw1FbITr05YemM0JKC/aozVsgOvjsw1hbALyok06ls98fXymIZh2aFY8MMfxWa9PW3oglbZoVo5CpW16L5/x+vgMwyI8IPPiAXoPrf/66GTBYjwo8+JBep3Wf33a0gMrsQnIi03AeTpb9dG5gsU5NWXl+Hm0Hw0vspmtj80qbMImIC9OV6/z+a1PW3pgB1qoebEJ+JzPbX18LmFDHqZ58bD9mNZ/fbT+YWMeqnnx0O3T+q9PW3pgVzYBebEJ+DvdqvroRsFD2ATkxRsC/+ezWR8bUHggbdas2AT4TM5IW3rgaTxw8/LUdqzWf320/uHhPHjz8sQHc28dZFy0/oE/2QTk5UmbAJ2o+rSlB7AJSMwTNgHH37H3d5dx0foHfuBhnJfdW7W9v7OMi2FT4EM2AXnZdROg61SftvQAfTYBedltE+AzVh+tf+AlHtB52WkT0Pv7ybho/QNvM6GdlR02AVr/9WlLD/Aem4CsrHya01mqz27XR0Axm4CsrLoJ8DmqzcqbRSCIh3dWVnu4a/3Xx+AfcBubgKyssgnQ+q+P1j9wO5uArKywCfCZqc0qG0NgQdq5WUl+4Dv910frHxjKJiArqZuA3p9VxkXrHyhhE5CVtE2Az0dttP6BUh7yWUkpAlr/9dH6B8rZBGQloQ3c+3PJuCT8zIGHsgnIysyC4LNQn7b0AHN48GdlxiZA678+Wv9ABJuArFRvAo4ZhN6fQ8ZkxiYP4EM2AVmpKhJ+7vVpSw+QQzHISkWbuPfvlXHR+gdi2QRkZWTB8LOujXf+gXgKQ1ZGbAKOf2bv3yXj0pYeIJtNQFbu3gT0/h0yLsf3qS09QD6bgKy0H8tlfq610foHlqRY5OSOQqL1X5+RcxwAQ3lPPCdXNwF+lrXR+geWp3Dk5GxRcfqvT1t6gLXZBOTkzCag98+RcdH6B7ZiE5CTdwqMWY7aaP0DW7IJyMkrmwCt//q0pQfYT++hJ3Py2SbAhq02Wv/A1pwqs9J+LD/Q+q/NsdlqSw+wL5uAnHxUeHr/vzIuTv/AY9gE5OT7wTOn/9oY/AMexyYgJ1+LkJ9JbbT+gcdScHJy/CwM/tXmWPP2VQB4Hi1neWK0/gH+YBMgT0v76AOg/SxPidY/wHdsAmT3GPwD+IBNgOyc9jEHoKf34BRZPQb/AD7h9UDZLVr/AC+yCZCdYvAP4A02AbJDtP4BTvA7AmT1tI8yAO+yCZBVo/UPcJHXA2W1GPwDuEnvISuSGqd/gJsYCpRVYvAP4GY2AZIerX+AQWwCJDla/wADeTNAEqP1D1DAmwGSlvbRBGA0mwBJidM/QLHew1ikMgb/ACYwFCizY/APYBJDgTIrWv8Ak9kEyIy0jx8AMxkKlMpo/QME6T2oRe6OwT+AMIYCpSJO/wCBbAJkZAz+AQQzFCij0j5iAKQyFCh3R+sfYBG9h7jImRj8A1iIeQC5K+0jBcAqbALkagz+ASzKUKBcSfsYAbAiQ4FyJgb/ABbnKkDejcE/gE3YBMg7aR8bAHZgHkBeicE/gA2ZB5CfResfYGO9B7/IEYN/ABszDyC9OP0DPIB5APk+7aMBwO7MA8jXGPwDeJheMZDnpX0cAHgK8wBi8A/gocwDPDcG/wAezjzAM+P0D4B5gIfF4B8AfzIP8Ky0HzsAmAd4SrT+AfhBr2DIPjH4B0CXq4C94/QPwIdcBewZg38AfMqrgful/WgB4Od6RUTWjNY/AC8zD7BHDP4B8DbzAOvH6R+AU3pFRdaIwT8ATnMVsG7ajxAAznEVsF6c/gG4hVcD14nBPwBu4ypgnRj8A+BWrgLy4/QPwBCuArLj9A/AEK4CcmPwD4ChXAVkpv14AGAcVwFZ0foHoISrgJwY/AOglKuAjDj9A1DOVcDcGPwDYApXAXPTfgwAUM9VwJw4/QMwnauA+rSlB4B5XAXUxuAfADFcBdTEa38AxHEVMD5O/wDEcRUwNgb/AIjlKmBc2hIDQKZe8ZJrcfoHIJ6rgPvTlhYAsrkKuC8G/wBYSq+YyXvx2h8Ay3EVcD1O/wAsye8GOB+DfwAsSxfgfNoSAsCaDAS+H6d/ALbgKuC9tGUDgLW5Cng9Bv8A2IqrgM/jtT8AttQrevJXnP4B2JIuwMdx+gdgawYC+2nLAwB7MhD4Y7z2B8AjuAr4e9qyAMD+eoXwiXH6B+BRdAEM/gHwUE8fCPTaHwCP9OSBQKd/AB7tqV0Ap38AHq9XIHeOwT8A+MPTBgLbXxsA6BXKHeP0DwDfeMpAYPvrAgBf7T4Q6PQPAB07dwG89gcAP7HrQKDX/gDgE70CunKc/gHgBbt1AZz+AeBFvUK6Ygz+AcAbdhkIbH8dAOBVq78W6PQPACes3gVofw0A4F2rDgQ6/QPARb0Cm572RwcAzlqtC+C1PwC4Sa/QJsYv/QGAG63SBXD6B4Cb9QpuUpz+AWCA9NcCnf4BYJDUXw7ktT8AGCi1C9D+eADAKGldAKd/ACiQ1gVofywAYLSULoDTPwAUSukCtD8OAFBl9i8H8tofAEzSK8wV8Ut/AGCiWV0Ap38AmKxXoEfG6R8AAlR3AZz+ASBEr1CPiNM/AASp6gI4/QNAmF7BvjN+6Q8ABBrdBWj/GgAgTa9w3xGnfwAINqoL0P7xAECqXgG/Eqd/AFjA3V2A9o8FANL1CvmZOP0DwELu6gK0fxwAsIpeQX8nfukPACzoShfAr/wFgIX1ivsrcfoHgIWd6QI4/QPABnpF/mdx+geADbzTBXD6B4CN9Ip9L07/ALCRV7oATv8AsKFe0f82Tv8AsKGfdQGc/gFgY73if8TpHwA21usCHP9Z+68BgB0dJ/3vNwDtvwIAdnbc938t/k7/APAQ33YB2n8EADzB0QVw+geAhzH1DzzLL7/8D7B2LPiZN46WAAAAAElFTkSuQmCC";
                    // This string is swapped in for the cross placeholder token in the same way.
                    var cross = "iVBORw0KGgoAAAANSUhEUgAAAgAAAAH+CAYAAADqCLYOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAAEnQAABJ0Ad5mH3gAABq+SURBVHhe7d0Nkty4lahReS9e1KxL25qVuL2IGSDFlKooZCZ/QPACOCfii/cm3C13V5IACCLLP3r3nx8//v2q5S8BAHqTJ/J/fvz4n//+68fP3D//+vG/6f/9v70tf9+vPyP9eRYIABDE18n+6ES/t+fCwKIAABrKk+5jAm404W/ssSBY/hEBgBqek/5q0g1ZXphYDADACXkiDfakv7efXhMAwEbLe/3ShNpldgUA4I3RJv4X2RUAgGyArf7d2RUAYFr5SXi2ib+UhQAA05hku39vXg8AMCZP/ZuyEABgHJ769+WcAADdM/kfz0IAgC6lSayL3+IXPQsBALqRJi6T/wVZCAAQlsN+12chAEAoJv92eTUAQAhpUrLtf0MWAgDcJk9ApclJ7coLAb9HAIBmTP6xshAA4HJ5oilNQgqR3ywIwDUc+uuin8vHBQDn2frvKwcFAaiiNMkodr4xAMApaTLxlb++cz4AgH0c/Bsq5wMA2CZPGqtJRJ3ntQAAb3n6Hze/PwCAl9JE4el//LwWAOC7wmShQfNaAIAH3/ufL68FALD9P3deCwDMqjApaKLsBgBMyOl/fcluAMAsvP/XOocEASaQBnzv//VXXgsADC4P9KUJQMrZDQAYlAWAPmU3AGBApQFfKmU3AKC9/AB2yUNYaaCXXmU3AGC/5ySeH6SWw/f5/N3PPKYe3Ylf/r5ff076M3ePzV//MGlrdgMAvltP8Gcm95M9FgTLP9Zrhb9R2lS+sO0GADN6TvZpLHxM9OvxMVA/X47Thb9Y2pXdAGBkHU327/r7F70V/iJpd3YDgBEMMtkX+2ucHu1fUPdmNwDoydcJfz2ejdrvRYAFgGpnNwCIasYJf10eox8/jPR/+FXAuiS7AcDdTPjlHuPz8oMp/gVShfwvDAJNmfA/99gFyKuj0n8o1cwrAeAqz6d8r7T39fjhlf4D6YLsBgBVeMo/3+MHmf4/fohqkgOCwFEm/bp9/aEW/wLpivI197j4AN6wtX9Nv78JkJX+AunivBIA/mLSb9Kf8Tf/H6v/UGqSVwKASb9t38bd/H+U/iKpRV4JwHzyfZ/ufw+fjfu2/f9k9aU7y9ef3QAYm0n//ooPXHYBFCG7ATCWZW4x6Qeo+PT/ZBdAQXJAEDqXF/PmlFi93WW1C6AoeSUA/bHFH7rPD1b5L1r9TdJteSUAsdnij9/brf+v7AIoYF4JQDCe9vtp127q8sEW/yDpjrwSgPt52u+vQ7uo6W/0IStcXglAeyb+bju+e1r4w6QIeSUADeQFt5P8fbb5vf8rzgMoal4JwDU87Y9RlfHReQBFziIA6vC0P05Vx8X0B1oNKmzOBcBxJv6xuuShKP3BFgGKnHMBsJFt/jG7dEfUKlGRcy4A3jPxj1uTnVCLAEXPKwH4Lk/8xu5xazrmuZDUQV4JMD3v98fvlgceF5Wil69RrwSYkYl/jm7d7Uz/AN4lKXwWAcwiTwile0Djdevk/5T+QSwCFL4QNwtcJF3jxuGJCvVQY9WpTnIugKHka3p1jWvwQu5o5n+o0j+sFCnnAujdMtaa+Ccs9NiV/+EcPFEPWQTQGxP/vHX14JL+gV2kCp9zAfTAxD93efJfLoV+OBegTnIugJBM/Er1PT7lf4HVv5AUqi5X2AzLxK+lMR5O7AYoeg4HEkG6Fk38GvP1ZPoXc3ErdM4FcId07Rkb9WjoMSg/ZfmmgCJnEUArdkf1tWl2IV34Cp7DgVzG+KevTfsKMv3L2/pSyBwOpLY88dsB1demH2ecelXkHA7kLK8+9SI7jU9uEkXNuQCOMKbpVcaUF9w0ipgblq3yGJauGbuaKmYs2cBCQAGzZcdb+RpZXTPSozyf5XltuVTYwkJAkcrX4nJpwm/5qa50vUhLHh7OsBBQlKzkecoTv3FJHzL512IhoChZBMzLOKQted9/EStvRcgNPpc88afP3Xt+fcwDQgMWAro7i4A55M+59PlLX8vz0XLJ0IqbUzfnPd+gPGRoR8aBO1kI6K6s/MfiPb/2ZCcwkPSBeE+n5uUJw7u//qXP0vihTbnng3JgR3dlQOiTHUTtzJZ/dBYCuiOLgH7kz8p2v/Zky78zbnK1ziARm4cDHcnivmO2+dQyi4CYjAPam/f9A0kfqJW/WuVdYRB2AnUw9/BobAGqYQaQG7nXdTS7eIPzVKAW5WtsueRoyHa/jmTLfzJ5oLAQ0JUZVNqxsNeJ7NjNyhODrs4i4FrpZ2y7X4ey5Y93hro8i4D6LN51NLtz/MU2oq7M00Yd7lOdzJY/r3my0FVZBJzj3tSZ3H9s4rWArsogtJ+nfp3Jlj+HGHh0UbYhN8o/q9XPTtqTe41zbD3qggxMb7jndDa7bVTjtYBql3eXlsuLhftMZ7Plz2XyqtJrAdXKIuAPT/2qkJ01rpcvtNWFJx1q9icWZ21UI1v+NGXgUq1mXQR46tfZZl9AczODmGo1y0Bm8axK2fInhnwxri5OaXejLwIsmFUjW/6EY3BTjUZcBHjqV41s+RNeulDtBuhUIz3hWBirUrb86YMnHp2t90WAe0C1suVPlzz96Ey9Dnyue9XIlj/d8ySkM/W0CHCtq2K2/BmHpyIdrYdFgOtbtfLUz5A8IelEIZ+IXNOqmKd+xudpSQcLNUC6jlWrHna5oBpPTjrY7YsA165qla8jW/5My1OUDnTbIsD1qorZ8gdPVDpQ88Ez/3eu/hmkQ9nyhxVPV9pZk0VAXqAW/rul3dnyhzfsBmhP+VpZLp1LpP8OT/2qlS1/2CLfLKubRyp2xSLAQlQ1s+UPOxmEtbWaiwCvolSrfF3a8ocT0o1kN0AfO7sIsOBUzTz1QyWeyrSlo4sA15dq5qkfLpBuLrsBetveRUD6e1xTqpWDfnAlT2v61JZFgC1/1cyWPzRi8Nan3i0CLCJVq3yd2fKHG6Qb0PatXrZeBFg4qnK2/OFOeVAv3JjSo+ciwFO/ambLHwJJN6XdAEmXZssfgvKUJ+nCbPlDZN7zSqqdLX/oSLppvRKQdCpb/tAprwQknciWP/TMKwFJe7PlDwNJN7VXApLeZssfBuWVgKQ32fKHkXklIGmdLX+YSLrpvRKQJs+WP0zKKwFp6mz5w8y8EpDmy5Y/8FsaFLwSkAbPlj9Q5JWANHS2/IHXvBKQxsuWP7BZGjS8EpAGyJY/sJtXAlK/ed8PnJIHkNLgIil03vcDdTgXIPWR9/1AdWlwcS5ACpwtf+AyzgVI8fK+H2giDzReCUhh8r4faCsPPKuBSFLDvO8HbpMGIYsA6YZs+QO3cy5Aald+/bbcegD3cy5AapL3/UBMFgHSNXnfD4SXBivnAqSKed8PdMO5AOl8vt8PdCkPXKVBTdKmvO8H+uVwoLQ/7/uBYaRBzbkAaUO2/IHhOBcgvc77fmBoFgFSMe/7gfE5HCj9yft+YDoOB2r2bPkD00qDoMOBmi7v+wES5wI0Wd73AzxZBGiSTP4Aaw4HauQc9gN4Iy8CHA7UaHnfD7BRGjQdDlT35cXsckkDsFUaQC0C1HPe9wMc5XCgesz7foAKLALUU973A1TkGwKKnl/uA3AR3xBQ1Bz2A2jAIkDBctgPoJU86K4GYal5DvsB3CANwBYBui3v+wFu5BsCap3DfgBBWASoYd73A0Tia4JqkMkfICJfE9RVOewH0AGLANXM+36ADqQB2zcDVCWH/QA6kQZtk79q5X0/QA9s+6tiJn+A6Bz8U80c9gPogK/+qWbe9wN0wC//Ua0c9gPohMlftcqT/3JZARCZyV8Vc9gPoAd5wF4N4NKhHPYD6EQatE3+qpLJH6ATvuanWjnsB9AB3/FXrZz0B+hEHqxLA7m0Nyf9ATph8lfFnPQH6IGv+alWnvwBOmHy1wXZAQCIzOSvq/K1P4Cg0iDtO/66NN8AAAgmDc4mfzXJIgAgCN/xV8scCgQIwOSvm3IoEOAOeRvW5K87cygQoDGTv6LkPABAI3nALQ3E0h05DwDQgMlfQXMeAOAqfsGPIuc8AMAFTP7qIecBACoy+aunLAIAKjD5q7ccCgQ4yeSvjnMoEOCIPICuBlSpqxwKBNgpDZ4mfw2R8wAAG6VB0+SvYXIeAGCDNGCa/DVizgMAvOL3+mvknAcAKDD5a4acBwD4wuSvWXIeAGBh8teEOQ8AzM3kr1lzHgCYUn4PavLX7DkPAEzF5C/9ynkAYBomf+mvnAcAxpYn/8LgJ02f8wDAsEz+0vucBwCGY/KXPuc8ADAUk7+0Pa8CgCGY/KX9eRUAdM3kLx3LqwCgWyZ/6XS+Ggj0xeQv1cl5AKAbJn+pbs4DAOGZ/KX6OQ8AhGbyl67LqwAgJJO/dH1eBQChmPylNnkVAIRh8pea56uBwL1M/tI9eRUA3MbkL93bcisCtGPyl0LkVQDQTp7880GkwmAkqXG+Ggg0YfKX4rXcngDXMflLIfMqALiOyV+Km1cBwCVM/lL8fDUQqMrkL3WTVwFAHSZ/qa+8CgBOM/lLfeZVAHBYGkR+rgcVSd3kVQCwXx48VoOJ9DE7RrHyKgDYJQ0cJn8d6fHE6VdEx+pxUwN8kgYMk7+O9G27OT95Fv4a3ZNXAcB7eaBYDRzSlooTjEVAnLwKAF4yWOtgb58uXVdxWj4SgD8M0jrS1qdK11eYvAoA/jA460hbJ/+n9Pd4vRQgvxsAeDD560h7J/+n9PdaBNxc/prm8nEAs/JVLR3p6OT/lP4Mi4D78yoAZmXy15HOTv5P6c+yCLg5rwJgQiZ/HanW5P/kNwbem1cBMJk8+Rt4tbfak/+Ta/HervpcgYAMuNrb1ZOEa/LevAqACRhotbcWT4heSd2eA4EwsnyTr2566W0tt4ctAu7NqwAYVLrBTf7a1R0TgkXAvS0fAzCKdGOb/LWrO58GLQJuzasAGEUeyAs3ufSyCFvBrtv7ciAQBmAQ1d4iTP5Prt97ygeFl48A6JHBU3uLNPk/uY7vKeK1AGzgHar2FnnAT/98zrDc0PLjB3ph8tfeenjaS/+cFgHtcyAQepEnf7/oR3vqaavXtd0+BwKhEwZI7anH97yu8bY5EAgdMDBqTz0f8nKtt63nawWGl25S70e1ud4HdOdc2rf86IFI0s1p8tfmRnmaswhongOBEEkezAs3qlRstK1ci4C2ORAIQZj8tafRJv8n90HT7ALA3Tz5aE+jTv5PFgHtsgsANzL5a0+jT/5PFgFt8rVAuJGvQGlrs0z+T+nf2YHYBs12XUEIJn9tbdZBOv27WwQ0aPlxAy2km87Apk3N/oRmodwkBwKhhXyzrW4+qZjt2V8sAq7PgUC4WB7QSzefVMhT2cJh2Sa53uAqBjHtyGC84v65PrsAcAGDl3Zk8n/BfXRtvhYIF/AOUxsz+X/gNdq1OXcCFZn8tSVPX9tZBFyX6xAqSTeUE//6mEF3v/Rzc29dlF0AOMlTirZk8j8u/fwsAi5q+REDe5n8tSWT/3n5Z1j62epcdgHgACeVtaU8cfnaVR0WAde0/HiBLUz+2prJvx733WX5Vgps5UlEWzL512cRcE2uVdgg3SwOJOljBtTrWARckl0AeMehP23J5H8992L9XLfwggFHWzKItuOerJ5dAFiz5agt+UpVe+nn7pVcxSxgYaV0o0hfM/nfx6HcqtkFgCeDiz5l8r+f+7RedgEgSTeD7UV9yhNTAF7TVc01zdwcMNKGDJSBWATUyy4A0zKQaEMm/4Dcu9VyfTMfA4g+ld83L5cLAdm9q5NdAKbjMJHeZfLvg0VAlewCMI98wa9uAOlbnor6kT4v9/PJXO9MwRODPmUw7I8dvdPZBWBs3vvrUyb/flkEnMu1z7BM/vqUX/TTN/f46ewCMCZPB3qXyX8MFgHnWn6MMI50YTskpJeZ/MfinM+p7AIwDoOBPmTAG5D7/njLjxD6ZjtQHzL5Dyx/vqvPWxuyI8YQShe3lPOLfubg7M+xlh8f9MmNr1eZ/OdiLNifXQC6lS5gW396me87z8WrwP1ZJNMlh3/0LpP/nIwL+7MLQFes9PUuA9rcLAL2ZReArnjXp1eZ/MnSteD14I7smNGFdLG6sfUqX/fjNw8Ku3LvEJutPb3JAMY3XhXua/mxQTxuZr3KO0xeMW5sz+szwrKdp1Imfz6xc7i95UcGcaQL03t/FXN4iS3StWIM2ZBdAEKxeterTP7sYRfxc3bUCMP7O73KkwpHWAR8zsKaENysKmXy5ygPFZvyjRrulS/C1UUp5QxOnOK14ueWHxW05wZVKe8nqSVdTx4w3mSXjVvYolMpkz+1pevKIuBF7jdu4b2/SjmYxBWMN69zz9GUrX+VMhBxFTuOb3PehjbciCrlXSRX8+DxuuVHBNcqXXyaPk8gNGERUM4CnMulC81hHK0z+dNUvuZW1+D0OQzIpay8tc6gw10cCvw7Z3C4hPf+KmXA4S7GpL/zGoBLWG1rncmfu9mV/J4dOapzk2mdJw2iMD59z8KcamyzqZBDf4SSr8nVNTpz7k/qsPWvr9liJCpj1Z+WHwkcly4kq2r9zuRPZHYr/+QVHad4r6Z13i0SnXHrd14DcFzhgtLEeaKgFxYBv1p+HLBPunhs/et3Jn96k67b6ccw9y27WT1rla1EuuRQoHuXHRyi0dcc+qNnxjOvAdghXTC2/vU7h/7o3eyLAK8B2MTWv75m4GAUk49tXgPwnq0yfc3kz2jSdT3t7ubyI4CydJHY+tczTwwMadZDgRb0vGTrX88c+mNkE+90WtRTVrhYNGkO/TG6WRcBy78+/JEuDFv/emSbkFnMuOtpcc83tv71zOTPbNJ1P9vDj9cA/FG4QDRnBgamNNOhQOd7+C1dELb+ZVBgeqX7YtS8BsB3/vU7AwKzm2k89KoP/wMZemQwgF8mOg/ldd/M8gWwuiA0ZwYC+CLfE6t7ZMiWf11mY+tfOe/9oSzdH8MvArz2m5Stf+UMAPDaBOOk3b/Z+M6/ct77w3uj75TaAZyMrX8tWfnDBqOPmcu/JjNIH7iDf5Nn1Q/7jLxraidwEp7+lfPeH/ZL986oD092A2fg4J9M/nBcuoeGWwTYEZyAg3+y1QfnjfggtfyrMSJb/7LKhzpGHE/tDA4sfcAO/k3ecikAFQy4CHAOYESe/mV1D/WN9FrVDuGgHPybPit7uEi+v1b3W7ct/0qMwsG/ubOqh+ule22IRYCdwsGUPmTNkxsa2hhhp9W3hAaSPlAH/ybOzQxtDbAI8LpwBA7+TZ8bGRrrfdz1ynAQ6cP09D9pbmK4T++LgOVfg155+p877/3hXj0fvjZ+dG6Ewyg6lvf+EEOviwBjSMd6XnnqdN77QyD5nlzdo+GzAOhY6QPV+HnvDzGl+7O3RYAHiR55+p837+0grp5ey3qY6FTpw9T42bKD+HpaBCz/yPQifWi+9jdhVuvQh56+nbX8I9MDX/ubN1v/0I9exmrjSkfSB+bpf8Js/UN/elgEGFs64el/2pzUhU5FP7BtAdCJ9GF5+p8s7/2hf8EXAR4wovP0P2fez8EYAi8CLACiyx/S6kPT+LkxYSD5nl7d4xEyzkTm6X++bP3DmNL9HWoRYKwJLn1Inv4ny9Y/jCvd42HGdAuAwDz9z5dTuTC+dK+HWARYAASWPiBP/xPlZoR5pHv+9vHdmBOUp//5svUPc0n3/a2LAAuAoNKH4+l/omz9w5zS/X/bWG8BEFTpw9Kw+SoOTCyPAasxoUkWAAEF/81RqpytfyCNBc0XARYAAZU+KI2ZrX/gKY0JrRcBdh8j8fQ/VW4+4Js8LqzGiSszBkVS+IA0aMtHDvBNqwdBO5CBePqfJzce8E6L+cD5o0DygYzSh6Thsu0GfHT174NZ/mu4m6f/eVo+coCP8iLgoodDDyJRePqfI1v/wBFp/Kh6ONBYFMTV2zwKkxU3cFjNneLlj+Ru6cO45bdAqW3Lxw1wWI1XAp7+Ayl9QBorNxxQUxpXDj04+u1/gdTc0lHYbP0D1R3ZDch/z/K3czeH/8bPDQdcKT9IfppL8n9uLAqm9EFpnGz9A608dgR+7Sr/zBP+sij4aRwKyPb/2OWbb/moAeCPT1s26jvbbQAUlSYNjZEtNwCKbP+Pm61/AF5KE4Vf/jNotv4BeMn7/2HznX8AXitMHBqg5eMFgL95/z9mDv4B8FaaLLz/Hy9b/wC85/3/eDn4B8BHpQlE/WbrH4BNSpOI+sx3/gHYJG8VlyYS9ZmtfwA28Q2AoXLwD4Bt8qSxmkTUactHCgCfpYnDAmCAHPwDYBdfAew/B/8A2M0CoP8c/ANgt9KEoq5y8A+A/QoTijpq+RgBYJ/SpKI+cvAPgMNKE4vi5+AfAIf5LYD95uAfAIdZAHSbg38AHGcB0GfLxwcAx1gA9JeDfwBUUZpkFDMH/wCopjTRKGYO/gFQTWmiUcgc/AOgnsJEo4B5+gegKv9jQF3k6R+AuiwA4rd8VABQT5pgfq4nHMXJ1/4AuESeYEoTj+7P1/4AuIwFQNwc/APgMn4bYNgc/APgWoXJRzfn6R+Ay/kmQLg8/QNwvTzhrCYg3djysQDAtRwEjJOv/QHQjIOAMfK1PwCaK01IapunfwCaSxOQcwA35ukfgFt4B3BvvvYHwG1KE5Oa5Gt/ANzH7wO4p+XHDwD38BqgfQ7+ARBCaZLSZdn6ByAGrwHa5eAfAGF4DdAmW/8AhFOasFQ1W/8AxJMnqNWEpYrZ+gcgrNLEpfPZ+gcgtDRZ2QWon61/AGLzvxBYN7/rH4BupInLLkClvPcHoBt2AerkvT8A3UkTmF2Ac3nvD0CfCpOaNuS9PwBd89sB92fyB2AIaVLzKmBHDv0BMAQHArdn8gdgKF4FfM6JfwCGlCY5rwJeZPIHYGj5gFtpApw5kz8Aw3Me4HsmfwCmYRHwK5M/ANPJk19pUpwlkz8A05p1EWDyB2B6sy0CfM8fABYzLALytx9M/gCwMvgiwP+qHwC8MuK3A7zvB4AN8iJghF8WZMsfAA5Ik2jPvzbYlj8AHNXbboCnfgCoKE2uoXcD8sTvXT8AXGA5IBhqIWDiB4BGIiwETPwAcJPH+YA0CTc+I/DTO34ACOK5K1B7MbD8eT897QNAcM+dgcfEnbfqNy4Kvvy1jwnfkz4ADCJP6uuW/wgAeOvHj/8HE18lCw4lW90AAAAASUVORK5CYII=";

                    // Records are applied in the order the sequence yields them. Two records with
                    // the same PageIndex each select, load and burn on that page in turn.
                    foreach (AllotedBookletAnnotationModel pageAnnotation in annotations)
                    {
                        // Each annotation's text is written into an in-memory stream because
                        // LoadAnnotationsFromXMP reads from a stream and not from a string.
                        System.IO.MemoryStream stream = new System.IO.MemoryStream();
                        System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
                        // Both placeholders are verbatim literals, so the backslashes are matched
                        // as they stand. Replace matches them exactly and case-sensitively, so a
                        // token that differs in any character is left in place.
                        writer.Write(pageAnnotation.AnnotationCode.Replace(@"[{\Tick\}]", tick).Replace(@"[{\Cross\}]", cross));
                        // Flush moves the writer's buffered characters into the MemoryStream.
                        // Without it, the stream could hold none of the text when the loader reads
                        // it.
                        writer.Flush();
                        // The stream is rewound to its start after writing. Left at the end, it
                        // would give the loader nothing to read.
                        stream.Position = 0;

                        // A page index that GdPicture rejects throws, as a burn failure does, so
                        // no booklet is finalised without that page's marks.
                        gdStatus = oAnnotationManager.SelectPage(pageAnnotation.PageIndex);
                        // Loading and burning only happen once the target page is selected,
                        // because both calls act on the currently selected page.
                        if (gdStatus == GdPictureStatus.OK)
                        {
                            // The XMP is read from the rewound stream onto the page selected
                            // above.
                            gdStatus = oAnnotationManager.LoadAnnotationsFromXMP(stream);
                            if (gdStatus != GdPictureStatus.OK) throw new Exception("Annotations can't be loaded. Status: " + gdStatus.ToString());
                            // The loaded annotations are committed to the page before the burn, so
                            // the burn acts on what was just loaded.
                            oAnnotationManager.SaveAnnotationsToPage();

                            // Burning flattens this page's annotations into the page content, so
                            // they are part of the saved PDF's pages.
                            gdStatus = oAnnotationManager.BurnAnnotationsToPage(true);
                            // A burn failure throws out of the method, and the status is then not
                            // saved.
                            if (gdStatus != GdPictureStatus.OK) throw new Exception("Annotations can't be burned. Status: " + gdStatus.ToString());
                        }
                        else
                            throw new Exception("Annotations can't be placed on page " + pageAnnotation.PageIndex + ". Status: " + gdStatus.ToString());
                    }
                }
                // Writes the whole open document, burned pages and untouched pages alike, to the
                // uniquely named path built above.
                gdStatus = oAnnotationManager.SaveDocumentToPDF(filePath);
                // Like a burn failure, a save failure skips the status update.
                if (gdStatus != GdPictureStatus.OK) throw new Exception("Unable to Save, " + gdStatus.ToString());

                // The document is closed here so the source booklet file is released once the PDF
                // has been written, before the status save; the using declaration disposes it.
                oAnnotationManager.Close();
            }

            // The new status is set on the in-memory booklet before the save so
            // SaveBookletStatusAsync sends it. This line is reached only when every PDF step above
            // succeeded or the PDF block was skipped.
            _CurrentBooklet.Status = status;
            // The status, comments, PDF path and submission type are saved together, and this
            // count replaces the navigation count as the method's result.
            affectedRecordsCount = await SaveBookletStatusAsync(_CurrentBooklet, comments, filePath, submissionType);
            // The summary is requested only after the status save has finished, so it is fetched
            // after this booklet's record has been written. The next line shows it on the main
            // window as today's total over the overall total.
            var valuatedBookletSummary = await GetValuatorValuatedBookletSummary();
            (Window.GetWindow(this) as MainWindow).TotalBookletsValuated = string.Format("{0}/{1}", valuatedBookletSummary.TotalBookletValuatedToday, valuatedBookletSummary.TotalBookletValuated);
            // Callers get only the status-save count; the navigation save's count has already been
            // discarded.
            return affectedRecordsCount;
        }
    }
}
