/*
 * Builds a printable HTML shipping label by filling a fixed markup template with text values and
 * two barcode images. Both CreateHtml overloads use the same template. One fills it with literal
 * sample values. The other takes its values from an order view, a bill code and a mark view, and
 * HTML-encodes the text before inserting it. Each barcode is a string from
 * CodeHelper.GenerateCode, placed into an image/gif data URI, once at 270 by 56 and once at 176 by
 * 30. Values go in through chained string.Replace calls, so a placeholder that appears several
 * times is filled everywhere with the same value. The class holds no state, and each call returns
 * a new string.
 */
using System;
using System.Linq;
using System.Net;

namespace Jalrano.Kuaidi.Zto.HtmlPrint
{
    /// <summary>
    /// Has no fields, so calls do not affect one another and can run in any order. Each overload
    /// writes out the whole template text itself, so a layout change made in one method does not
    /// reach the other.
    /// </summary>
    public class BillCodePrint
    {
        /// <summary>
        /// Takes no input. Its output depends only on the literals below and on what GenerateCode
        /// returns for the fixed bill code, so every call yields the same page as long as
        /// GenerateCode does too.
        /// </summary>
        public string CreateHtml()
        {
            // Fills the {{Mark}} cell, the one cell in the second table. That cell uses class x4,
            // which is 22pt bold, and is given a height of 56.7, so it is the largest text on the
            // label.
            var Mark = "300-A01 01";
            // Fills the {{DistributionCenter}} cell, which uses class xx8 at 16pt in a table 37.8
            // high, directly under the mark.
            var DistributionCenter = "广州转";
            // Appears only once, in the right-hand service column, which spans the receiver row
            // and the sender row through rowspan='2'.
            var SendingMethod = "寄放月结";
            // {{BillingWeight}} occurs twice in the template, in the service column and in the
            // quantity line of the lower part. The single Replace below fills both with this one
            // string.
            var BillingWeight = "1.0kg";
            // The four receiver values each occur twice, in the bold receiver block of the upper
            // part and again in the smaller receiver block of the lower part. Each pair of
            // occurrences gets the same text.
            var ReceiverCompany = "示例收件贸易有限公司";
            var ReceiverUserName = "张三";
            var ReceiverUserPhone = "13800000000";
            // The address is already written as space-separated parts. This is the same shape that
            // the other overload builds by joining province, city, area and street with single
            // spaces.
            var ReceiverAddressDetailed = "广东省 广州市 示例区 示例路1号101室";
            // The sender values likewise occur twice each, under the upper receiver block and
            // under the lower one. Both sender blocks use class xx14 at 8pt and sit inside divs
            // 44px high.
            var SenderCompany = "样例寄件科技有限公司";
            var SenderUserName = "李四";
            var SenderUserPhone = "13900000000";
            var SenderAddressDetailed = "上海 上海市 示例区 样例路2号";
            // Kept as a string because every slot is filled through string.Replace, which takes
            // only string values.
            var Quantity = "1";
            // Fills the last item of the quantity line in the lower part, after the quantity and
            // the weight.
            var Remark = "示例商品";
            // Printed as plain text under the large barcode and beside the small one. Replacing
            // {{BillCode}} fills both places.
            var BillCode = "12345678901234";
            // The arguments 270 and 56 are the same numbers as the width and height set on the
            // large img tag in the template. The returned string goes unchanged into a src
            // attribute that begins with data:image/gif;base64.
            var BillCodebase64_270 = Jalrano.Kuaidi.Utility.CodeHelper.GenerateCode(BillCode, 270, 56);
            // A second image from the same bill code, this time with 176 and 30, which match the
            // width and height of the smaller img tag in the lower part.
            var BillCodebase64_176 = Jalrano.Kuaidi.Utility.CodeHelper.GenerateCode(BillCode, 176, 30);


            // Every top-level table has class print_paper. That class fixes the width at 375px,
            // uses table-layout fixed and sets margin-top to -1px, so each table's top border
            // overlaps the bottom border of the table above it. The first table of each part also
            // carries table_first, which resets the margin to 0. Divs of fixed height with
            // overflow hidden, 66px for the main receiver and 44px for the other party blocks, cut
            // off long names and addresses instead of letting the label grow taller. The rules of
            // the guge class apply only inside the -webkit-min-device-pixel-ratio media query.
            string html = @"<html>
            <head>
                <title>ZTO</title>
                <meta charset='UTF-8' />
                <style>
                    * {
                        margin: 0;
                        padding: 0;
                        font-family: '微软雅黑';
                        -webkit-text-size-adjust: none;
                    }

                    .print_paper {
                        border: none;
                        border-collapse: collapse;
                        width: 375px;
                        margin-top: -1px;
                        table-layout: fixed;
                    }

                    .print_paper td {
                        border: solid #000 1px;
                        padding: 0 5px;
                        overflow: hidden;
                    }

                    .table_first {
                        margin-top: 0;
                    }

                    .print_paper .x1 {
                        font-size: 12pt;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .x4 {
                        font-size: 22pt;
                        font-weight: bold;
                        font-family: '微软雅黑';
                        text-align: left;
                    }

                    .print_paper .xx8 {
                        font-size: 16pt;
                        text-align: left;
                        font-family: '微软雅黑';
                    }

                    .print_paper .xx10 {
                        font-size: 9pt;
                        font-weight: bold;
                        font-family: '微软雅黑';
                        text-align: left;
                                                    
                    }

                    .print_paper .xx12 {
                        font-size: 8pt;
                        text-align: center;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx14 {
                        font-size: 8pt;
                        text-align: left;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx15 {
                        font-size: 8pt;
                        text-align: center;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx16 {
                        font-size: 6pt;
                        text-align: left;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx17 {
                        font-size: 8pt;
                        font-family: '微软雅黑';
                        text-align: left;
                                                    
                    }

                    .print_paper .xx18 {
                        font-size: 8pt;
                        font-weight: bold;
                        font-family: '微软雅黑';
                        text-align: right;
                                                    
                    }

                    .no_border {
                        width: 100%;
                        height: 100%;
                    }

                    .no_border td {
                        border: none;
                        vertical-align: top;
                    }

                    .print_paper .fwb {
                        font-weight: bold;
                    }

                    .print_paper .f24 {
                        font-family: 'Arial';
                        font-size: 24pt;
                    }

                    .print_paper .p0 {
                        padding: 0;
                    }

                    .print_paper .ovh {
                        overflow: hidden;
                    }

                    .print_paper .ov {
                        overflow: visible;
                    }

                    .wa {
                        width: 100%;
                    }

                    .h30 {
                        height: 18.9px;
                        border-bottom: 1px solid #000;
                        width: 91px;
                    }

                    .h31 {
                        height: 94.5px;
                        width: 80px;
                        font-size: 7pt;
                        font-family: '微软雅黑';
                    }

                    .vt {
                        vertical-align: top;
                    }

                    @media screen and (-webkit-min-device-pixel-ratio: 0) {
                        .guge {
                            word-spacing: 0;
                            letter-spacing: 0;
                            line-height: 20px;
                            font-size: 12px;
                            height: 72px;
                            margin-top: -19px;
                            -webkit-transform-origin-x: 0;
                            -webkit-transform: scaleX(0.70);
                            -webkit-transform: scaleY(0.65);
                        }
                    }
                </style>
            </head>
            <body>
                <table class='print_paper table_first' height='34'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;'>
                                <table class='no_border'>
                                    <tbody>
                                        <tr>
                                            <td style='vertical-align: middle; padding: 0;' width='113.4'><img class='logo' height='22.7' width='98.3' src='data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAKAAAAAgCAMAAACioYPHAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAABhQTFRF2OjwDlWkqtLkYqjPJp/ThcTfO323////8BxFMwAABGBJREFUeNrMWItuIyEMNHbs/f8/PntsnptNe6dWOqQmARZ2GL+G0vWfN/qdbbmZLl1h/7PZmvcv7U9oQz8XCp7HiDSjFaDK91tsSBwrlN+d0ZZ3okfx0RJdi26AoIu9qY9o/MDBfB2xz1l8CNHcndq9PQKkOOuKdrcIWRx+Egi4PqjOCF6eWIS3txFACI4yENC6y9lMH5ofe2+1DXU7drZM8uwB1wE2cbqMO69M4mstX5TnFD9KGCYG40Npes0d3+vbTR+tgBe4G+RL0yyJkNPCHLjLwuE3aQWQHq5BnwjkbzflfkqwDq6clDDYRUEOgdP+QeHxfJwHg86Yx8aEMIIkvCaH5orXXzRZnO26YucMT82jU0AnrQ9Jg3H8zIBQrAjAcEHDn9tYJ8DRBkLuI93h+E1vdGmJDQaGHssaAGVlUAsg5nGKXBEAFXEieOhtHtSBbwztjiZFWa3kmuQFWBFJDXiDPMdqYXF3wArXOMtmdq58pBUelvnhBCh3fLSFKu1xu/X1nQuCIoJHw6zWUQu1yoqI90wyFi5o0wVPgO/wvRaORm9JT3PWbnGmk5Ylt+WL3L+QkgN7JmRYwH+Cakoz01f4viDQdx0DVGQsJaOMeaFYIJ/YNCaSdiXc/nr/oVVrLJd/hY/3eqGjkhwVspuNsHNQwhnLGA2QF4xrvWLYTNySzoo5ZKp4knL58qZ5nhU1L9UNOe0AuIwQc8Vyy6VcKZfSdulhsLAPqEaZyFP4koHaaFRB3QCO/LLh2w3cu3cPWDmvLDizgnCsJ3MrsHBVvax4GEwcAIAzsaOk2pM+4+sh0KNCt8q2PKCbo+hxbDuEht2kCHUHs1MzfcY3E/jevT1wHeJq0qm0B3dovIzRo86Z7cFeyfQzvoNAWjPOSqksiEvCdPwI9JAK1bQG03ltiB7icxBY6CO+q4sB2vt0PkC/K/kf8cmrvGEEeg7o3n/x795JJr5zUgUhOjVzDfQ8nV3RJwLpH5itNd2vacHnafNQ9nrmkJ51tvk+LYhArwThRrImE6c6hryIhdIKEVVBim+tC0S4J9cafJcPantodujlRbtsjUd0YFcoZwfIqV0oU084fUBmiuhMRcDImUjdBv2H26B4lpIgq6KYnvClED8igG5imjatViUr6wIyHl81knIgxYy1nJIWClrq1hJKl+vq0MswvdP6jwQu2mZIabrhIzizlJShUoZmNCRt4OGWjEbZgFAzEOncUzqHlC8+Eqh8q2JYsNzoeIsCKRoY5bZotLrHZyrgUYotM3alDmndJ9Pi+NZNITwTeIvEyLtOneqp1aT/SEHFYGiOAKjlpT0v/OrfeRnJBMK5DeUtmve7yK11J3uXCUK40E1LulTn7kDQLVYswMIMF0iPa70qhv7ClSQsTEF0Wl/6cX+uBGSBwtnztq5WSqXu855kDJqmP+EAkXUk5AtcMJ7Dfx9yp58F6IQWqXT/z1TqCeqJmLY6Rn3+OmZ+8b9bP9f+CDAArxpZlkAmC74AAAAASUVORK5CYII=' alt='' /></td>
                                            <td style='vertical-align: middle;'>&nbsp;</td>
                                            <td style='vertical-align: middle; text-align: right;' class='x1'>
                                            </td>
                                        </tr>
                                    </tbody>
                                </table>
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' width='370.5' height='56.7' class='x4'>
                                {{Mark}}
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper' height='37.8'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' class='xx8'>
                                {{DistributionCenter}}
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper' style='position: relative'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' width='19' height='68' class='xx15'>
                                收<br />件
                            </td>
                            <td width='261' class='xx10'>
                                <div style='height: 66px; overflow: hidden;'>
                                    {{ReceiverCompany}} {{ReceiverUserName}}&nbsp;{{ReceiverUserPhone}}<br />{{ReceiverAddressDetailed}}
                                </div>
                            </td>
                            <td class='vt' style='padding: 0;' rowspan='2'>
                                <div class='wa h30 xx12'>
                                    服务
                                </div>
                                <div class='wa h31'>
                                    <div style='display: none'>
                                        代收金额：￥元
                                    </div>
                                    <div style='display: none'>
                                        声明价值：￥${InsureAmount}元
                                    </div>
                                    付款方式：{{SendingMethod}}<br />计费重量：{{BillingWeight}}
                                </div>
                            </td>
                        </tr>
                        <tr>
                            <td style='padding: 0;' width='19' height='54' class='xx15'>寄件</td>
                            <td width='261' class='xx14'>
                                <div style='height: 44px; overflow: hidden;'>
                                    {{SenderCompany}} {{SenderUserName}}&nbsp;{{SenderUserPhone}}<br />{{SenderAddressDetailed}}
                                </div>
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper' height='94.5'>
                    <tbody>
                        <tr>
                            <td style='text-align: center; padding: 0;'>
                                <img height='56' width='270' src='data:image/gif;base64,{{BillCodebase64_270}}' /><br />{{BillCode}}
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper'>
                    <tbody>
                        <tr>
                            <td width='238' style='padding: 0;' class='xx16' height='71.8'>
                                <div class='guge'>
                                    快件送达收件人地址，经收件人或收件人（寄件人）允许的代收人签字，视为送达。您的签字代表您已验收此包裹，并已确认商品信息无误、包装完好、没有划痕、破损等表面质量问题。
                                </div>
                            </td>
                            <td width='132.3' style='padding: 0;' class='xx17' height='71.8'>
                                签收人：<br />
                                <br />时间:
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper table_first'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;'>
                                <table class='no_border'>
                                    <tbody>
                                        <tr>
                                            <td style='vertical-align: middle; padding: 0;' width='113.4' height='55'><img class='logo' height='22' width='98.3' src='data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAKAAAAAgCAMAAACioYPHAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAABhQTFRF2OjwDlWkqtLkYqjPJp/ThcTfO323////8BxFMwAABGBJREFUeNrMWItuIyEMNHbs/f8/PntsnptNe6dWOqQmARZ2GL+G0vWfN/qdbbmZLl1h/7PZmvcv7U9oQz8XCp7HiDSjFaDK91tsSBwrlN+d0ZZ3okfx0RJdi26AoIu9qY9o/MDBfB2xz1l8CNHcndq9PQKkOOuKdrcIWRx+Egi4PqjOCF6eWIS3txFACI4yENC6y9lMH5ofe2+1DXU7drZM8uwB1wE2cbqMO69M4mstX5TnFD9KGCYG40Npes0d3+vbTR+tgBe4G+RL0yyJkNPCHLjLwuE3aQWQHq5BnwjkbzflfkqwDq6clDDYRUEOgdP+QeHxfJwHg86Yx8aEMIIkvCaH5orXXzRZnO26YucMT82jU0AnrQ9Jg3H8zIBQrAjAcEHDn9tYJ8DRBkLuI93h+E1vdGmJDQaGHssaAGVlUAsg5nGKXBEAFXEieOhtHtSBbwztjiZFWa3kmuQFWBFJDXiDPMdqYXF3wArXOMtmdq58pBUelvnhBCh3fLSFKu1xu/X1nQuCIoJHw6zWUQu1yoqI90wyFi5o0wVPgO/wvRaORm9JT3PWbnGmk5Ylt+WL3L+QkgN7JmRYwH+Cakoz01f4viDQdx0DVGQsJaOMeaFYIJ/YNCaSdiXc/nr/oVVrLJd/hY/3eqGjkhwVspuNsHNQwhnLGA2QF4xrvWLYTNySzoo5ZKp4knL58qZ5nhU1L9UNOe0AuIwQc8Vyy6VcKZfSdulhsLAPqEaZyFP4koHaaFRB3QCO/LLh2w3cu3cPWDmvLDizgnCsJ3MrsHBVvax4GEwcAIAzsaOk2pM+4+sh0KNCt8q2PKCbo+hxbDuEht2kCHUHs1MzfcY3E/jevT1wHeJq0qm0B3dovIzRo86Z7cFeyfQzvoNAWjPOSqksiEvCdPwI9JAK1bQG03ltiB7icxBY6CO+q4sB2vt0PkC/K/kf8cmrvGEEeg7o3n/x795JJr5zUgUhOjVzDfQ8nV3RJwLpH5itNd2vacHnafNQ9nrmkJ51tvk+LYhArwThRrImE6c6hryIhdIKEVVBim+tC0S4J9cafJcPantodujlRbtsjUd0YFcoZwfIqV0oU084fUBmiuhMRcDImUjdBv2H26B4lpIgq6KYnvClED8igG5imjatViUr6wIyHl81knIgxYy1nJIWClrq1hJKl+vq0MswvdP6jwQu2mZIabrhIzizlJShUoZmNCRt4OGWjEbZgFAzEOncUzqHlC8+Eqh8q2JYsNzoeIsCKRoY5bZotLrHZyrgUYotM3alDmndJ9Pi+NZNITwTeIvEyLtOneqp1aT/SEHFYGiOAKjlpT0v/OrfeRnJBMK5DeUtmve7yK11J3uXCUK40E1LulTn7kDQLVYswMIMF0iPa70qhv7ClSQsTEF0Wl/6cX+uBGSBwtnztq5WSqXu855kDJqmP+EAkXUk5AtcMJ7Dfx9yp58F6IQWqXT/z1TqCeqJmLY6Rn3+OmZ+8b9bP9f+CDAArxpZlkAmC74AAAAASUVORK5CYII=' alt='' /></td>
                                            <td style='vertical-align: middle; padding: 0;' height='55'>&nbsp;</td>
                                            <td style='vertical-align: middle; text-align: center; padding: 0;' height='55' width='257'><img height='30' width='176' src='data:image/gif;base64,{{BillCodebase64_176}}' />{{BillCode}}</td>
                                        </tr>
                                    </tbody>
                                </table>
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper '>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' width='20' height='45' class='xx15'>收件</td>
                            <td width='342' height='45.5' class='xx14'>
                                <div style='height: 44px; overflow: hidden;'>
                                    {{ReceiverCompany}} {{ReceiverUserName}}&nbsp;{{ReceiverUserPhone}}<br />{{ReceiverAddressDetailed}}
                                </div>
                            </td>
                        </tr>
                        <tr>
                            <td style='padding: 0;' width='20' height='45' class='xx15'>寄件</td>
                            <td width='342' height='45.5' class='xx14'>
                                <div style='height: 44px; overflow: hidden;'>
                                    {{SenderCompany}} {{SenderUserName}}&nbsp;{{SenderUserPhone}}<br />{{SenderAddressDetailed}}
                                </div>
                            </td>
                        </tr>
                        <tr>
                            <td height='110' colspan='2' style='padding: 0;'>
                                <table class='no_border'>
                                    <tbody>
                                        <tr>
                                            <td style='padding: 0;' height='90%' width='370' class='xx10'>
                                                <div class='f8' style='font-weight: normal;'>
                                                        数量：{{Quantity}} &nbsp;&nbsp;重量：{{BillingWeight}} &nbsp;&nbsp;{{Remark}}</div>
                                            </td>
                                        </tr>
                                        <tr>
                                            <td style='padding: 0;' width='370' class='xx18'>
                                                已检视
                                            </td>
                                        </tr>
                                    </tbody>
                                </table>
                            </td>
                        </tr>
                    </tbody>
                </table>
            </body>
            </html>";

            // string.Replace swaps every occurrence and returns a new string, so each result has
            // to be assigned back to html. A placeholder that does not occur in the template
            // leaves html unchanged.
            html = html.Replace("{{Mark}}", Mark);
            html = html.Replace("{{DistributionCenter}}", DistributionCenter);
            html = html.Replace("{{SendingMethod}}", SendingMethod);
            html = html.Replace("{{BillingWeight}}", BillingWeight);
            html = html.Replace("{{Quantity}}", Quantity);
            html = html.Replace("{{Remark}}", Remark);
            // These calls fill both the upper and the lower receiver blocks at once, because each
            // occurs twice in the template.
            html = html.Replace("{{ReceiverCompany}}", ReceiverCompany);
            html = html.Replace("{{ReceiverUserName}}", ReceiverUserName);
            html = html.Replace("{{ReceiverUserPhone}}", ReceiverUserPhone);
            html = html.Replace("{{ReceiverAddressDetailed}}", ReceiverAddressDetailed);
            html = html.Replace("{{SenderCompany}}", SenderCompany);
            html = html.Replace("{{SenderUserName}}", SenderUserName);
            html = html.Replace("{{SenderUserPhone}}", SenderUserPhone);
            html = html.Replace("{{SenderAddressDetailed}}", SenderAddressDetailed);
            // Replacing {{BillCode}} before the base64 placeholders leaves them intact. The text
            // "{{BillCode}}" never occurs inside "{{BillCodebase64_270}}", because "base64"
            // follows "BillCode" there rather than "}}".
            html = html.Replace("{{BillCode}}", BillCode);
            // The barcode strings go into the src attributes as they are. Base64 text contains
            // only letters, digits, +, / and =, none of which would break the quoted attribute.
            html = html.Replace("{{BillCodebase64_270}}", BillCodebase64_270);
            html = html.Replace("{{BillCodebase64_176}}", BillCodebase64_176);

            // Returns the complete HTML document as a string. This method renders and prints
            // nothing itself.
            return html;
        }

        /// <summary>
        /// Takes the label values from three sources: mark.result supplies the mark and the
        /// distribution text, order supplies the parties, goods and quantity, and BillCode is used
        /// as given. If order, order.Receiver, order.Sender, order.Commodity, mark or mark.result
        /// is null, an exception is thrown while the values are being gathered, before any template
        /// text is built.
        /// </summary>
        public string CreateHtml(Jalrano.Kuaidi.Models.OrderInfoView order, string BillCode, Models.ZTOMarkView mark)
        {
            // bagAddr fills the {{DistributionCenter}} slot, and the next line fills {{Mark}} from
            // the mark field of the same result.
            var DistributionCenter = mark.result.bagAddr;
            var Mark = mark.result.mark;
            // A fixed literal, whatever the order holds, so every label from this overload shows
            // the same payment method.
            var SendingMethod = "现付";
            // A fixed "1.0kg", not read from the order. It fills both weight slots, in the service
            // column and in the quantity line.
            var BillingWeight = "1.0kg";
            // Names and descriptions of all commodity lines are each joined with single spaces,
            // and a null entry joins as an empty string. When the joined descriptions hold any
            // text besides spaces they replace the names in the remark slot: one line with
            // GoodsName "Shirt" and GoodsDesc null prints "Shirt", while GoodsDesc "Blue shirt"
            // prints "Blue shirt".
            // An empty Commodity list gives an empty remark.
            var GoodsDesc = string.Join(" ", order.Commodity.Select(t => t.GoodsDesc));
            // For lines whose GoodsDesc is null, the joined descriptions are only separators. With
            // two such lines the result is " ", which the whitespace check below rejects, so the
            // names are kept. With descriptions "Red" and null, the result is "Red ", which passes
            // the check and replaces every name, so the second line's name is not printed at all.
            var GoodsName = string.Join(" ", order.Commodity.Select(t => t.GoodsName));
            // The choice is all-or-nothing. Either the joined descriptions or the joined names
            // fill the remark slot, never a mix of the two per line.
            if (!string.IsNullOrWhiteSpace(GoodsDesc)) GoodsName = GoodsDesc;
            // The count comes from the order as a whole. It is not summed or counted from the
            // commodity lines.
            var Quantity = order.Quantity.ToString();
            var ReceiverCompany = order.Receiver.Company;
            var ReceiverUserName = order.Receiver.Name;
            // Mobile is used unless it is null or empty. Only then does Tel fill the slot, so a
            // Mobile made of spaces is still chosen over Tel. If both are null, the value is null,
            // and the null handling after the template leaves the phone slot empty.
            var ReceiverUserPhone = string.IsNullOrEmpty(order.Receiver.Mobile) ? order.Receiver.Tel : order.Receiver.Mobile;
            // string.Join treats a null part as empty but still writes its separator. Parts "A",
            // "B", null, "Road 1" give "A B  Road 1", with two spaces where the missing area would
            // be. HTML rendering collapses that double space when the label is displayed.
            var ReceiverAddressDetailed = string.Join(" ", new string[] { order.Receiver.ProvinceName, order.Receiver.CityName, order.Receiver.ExpAreaName, order.Receiver.Address });
            var SenderCompany = order.Sender.Company;
            var SenderUserName = order.Sender.Name;
            // Follows the same Mobile-then-Tel rule as the receiver, so a sender with only a
            // landline number shows that number.
            var SenderUserPhone = string.IsNullOrEmpty(order.Sender.Mobile) ? order.Sender.Tel : order.Sender.Mobile;
            // Built the same way as the receiver address, with nulls leaving extra spaces between
            // the remaining parts.
            var SenderAddressDetailed = string.Join(" ", new string[] { order.Sender.ProvinceName, order.Sender.CityName, order.Sender.ExpAreaName, order.Sender.Address });
            // Encodes the raw BillCode, not its HTML-encoded form. 270 and 56 match the size of
            // the large img tag, as in the other overload.
            var BillCodebase64_270 = Jalrano.Kuaidi.Utility.CodeHelper.GenerateCode(BillCode, 270, 56);
            // The smaller barcode uses 176 and 30, the size of the img tag beside the logo in the
            // lower part. Both images are generated again on every call.
            var BillCodebase64_176 = Jalrano.Kuaidi.Utility.CodeHelper.GenerateCode(BillCode, 176, 30);


            // This template has the same layout and placeholders as the one in the parameterless
            // overload. Only the way its slots are filled differs.
            string html = @"<html>
            <head>
                <title>ZTO</title>
                <meta charset='UTF-8' />
                <style>
                    * {
                        margin: 0;
                        padding: 0;
                        font-family: '微软雅黑';
                        -webkit-text-size-adjust: none;
                    }

                    .print_paper {
                        border: none;
                        border-collapse: collapse;
                        width: 375px;
                        margin-top: -1px;
                        table-layout: fixed;
                    }

                    .print_paper td {
                        border: solid #000 1px;
                        padding: 0 5px;
                        overflow: hidden;
                    }

                    .table_first {
                        margin-top: 0;
                    }

                    .print_paper .x1 {
                        font-size: 12pt;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .x4 {
                        font-size: 22pt;
                        font-weight: bold;
                        font-family: '微软雅黑';
                        text-align: left;
                    }

                    .print_paper .xx8 {
                        font-size: 16pt;
                        text-align: left;
                        font-family: '微软雅黑';
                    }

                    .print_paper .xx10 {
                        font-size: 9pt;
                        font-weight: bold;
                        font-family: '微软雅黑';
                        text-align: left;
                                                    
                    }

                    .print_paper .xx12 {
                        font-size: 8pt;
                        text-align: center;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx14 {
                        font-size: 8pt;
                        text-align: left;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx15 {
                        font-size: 8pt;
                        text-align: center;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx16 {
                        font-size: 6pt;
                        text-align: left;
                        font-family: '微软雅黑';
                                                    
                    }

                    .print_paper .xx17 {
                        font-size: 8pt;
                        font-family: '微软雅黑';
                        text-align: left;
                                                    
                    }

                    .print_paper .xx18 {
                        font-size: 8pt;
                        font-weight: bold;
                        font-family: '微软雅黑';
                        text-align: right;
                                                    
                    }

                    .no_border {
                        width: 100%;
                        height: 100%;
                    }

                    .no_border td {
                        border: none;
                        vertical-align: top;
                    }

                    .print_paper .fwb {
                        font-weight: bold;
                    }

                    .print_paper .f24 {
                        font-family: 'Arial';
                        font-size: 24pt;
                    }

                    .print_paper .p0 {
                        padding: 0;
                    }

                    .print_paper .ovh {
                        overflow: hidden;
                    }

                    .print_paper .ov {
                        overflow: visible;
                    }

                    .wa {
                        width: 100%;
                    }

                    .h30 {
                        height: 18.9px;
                        border-bottom: 1px solid #000;
                        width: 91px;
                    }

                    .h31 {
                        height: 94.5px;
                        width: 80px;
                        font-size: 7pt;
                        font-family: '微软雅黑';
                    }

                    .vt {
                        vertical-align: top;
                    }

                    @media screen and (-webkit-min-device-pixel-ratio: 0) {
                        .guge {
                            word-spacing: 0;
                            letter-spacing: 0;
                            line-height: 20px;
                            font-size: 12px;
                            height: 72px;
                            margin-top: -19px;
                            -webkit-transform-origin-x: 0;
                            -webkit-transform: scaleX(0.70);
                            -webkit-transform: scaleY(0.65);
                        }
                    }
                </style>
            </head>
            <body>
                <table class='print_paper table_first' height='34'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;'>
                                <table class='no_border'>
                                    <tbody>
                                        <tr>
                                            <td style='vertical-align: middle; padding: 0;' width='113.4'><img class='logo' height='22.7' width='98.3' src='data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAKAAAAAgCAMAAACioYPHAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAABhQTFRF2OjwDlWkqtLkYqjPJp/ThcTfO323////8BxFMwAABGBJREFUeNrMWItuIyEMNHbs/f8/PntsnptNe6dWOqQmARZ2GL+G0vWfN/qdbbmZLl1h/7PZmvcv7U9oQz8XCp7HiDSjFaDK91tsSBwrlN+d0ZZ3okfx0RJdi26AoIu9qY9o/MDBfB2xz1l8CNHcndq9PQKkOOuKdrcIWRx+Egi4PqjOCF6eWIS3txFACI4yENC6y9lMH5ofe2+1DXU7drZM8uwB1wE2cbqMO69M4mstX5TnFD9KGCYG40Npes0d3+vbTR+tgBe4G+RL0yyJkNPCHLjLwuE3aQWQHq5BnwjkbzflfkqwDq6clDDYRUEOgdP+QeHxfJwHg86Yx8aEMIIkvCaH5orXXzRZnO26YucMT82jU0AnrQ9Jg3H8zIBQrAjAcEHDn9tYJ8DRBkLuI93h+E1vdGmJDQaGHssaAGVlUAsg5nGKXBEAFXEieOhtHtSBbwztjiZFWa3kmuQFWBFJDXiDPMdqYXF3wArXOMtmdq58pBUelvnhBCh3fLSFKu1xu/X1nQuCIoJHw6zWUQu1yoqI90wyFi5o0wVPgO/wvRaORm9JT3PWbnGmk5Ylt+WL3L+QkgN7JmRYwH+Cakoz01f4viDQdx0DVGQsJaOMeaFYIJ/YNCaSdiXc/nr/oVVrLJd/hY/3eqGjkhwVspuNsHNQwhnLGA2QF4xrvWLYTNySzoo5ZKp4knL58qZ5nhU1L9UNOe0AuIwQc8Vyy6VcKZfSdulhsLAPqEaZyFP4koHaaFRB3QCO/LLh2w3cu3cPWDmvLDizgnCsJ3MrsHBVvax4GEwcAIAzsaOk2pM+4+sh0KNCt8q2PKCbo+hxbDuEht2kCHUHs1MzfcY3E/jevT1wHeJq0qm0B3dovIzRo86Z7cFeyfQzvoNAWjPOSqksiEvCdPwI9JAK1bQG03ltiB7icxBY6CO+q4sB2vt0PkC/K/kf8cmrvGEEeg7o3n/x795JJr5zUgUhOjVzDfQ8nV3RJwLpH5itNd2vacHnafNQ9nrmkJ51tvk+LYhArwThRrImE6c6hryIhdIKEVVBim+tC0S4J9cafJcPantodujlRbtsjUd0YFcoZwfIqV0oU084fUBmiuhMRcDImUjdBv2H26B4lpIgq6KYnvClED8igG5imjatViUr6wIyHl81knIgxYy1nJIWClrq1hJKl+vq0MswvdP6jwQu2mZIabrhIzizlJShUoZmNCRt4OGWjEbZgFAzEOncUzqHlC8+Eqh8q2JYsNzoeIsCKRoY5bZotLrHZyrgUYotM3alDmndJ9Pi+NZNITwTeIvEyLtOneqp1aT/SEHFYGiOAKjlpT0v/OrfeRnJBMK5DeUtmve7yK11J3uXCUK40E1LulTn7kDQLVYswMIMF0iPa70qhv7ClSQsTEF0Wl/6cX+uBGSBwtnztq5WSqXu855kDJqmP+EAkXUk5AtcMJ7Dfx9yp58F6IQWqXT/z1TqCeqJmLY6Rn3+OmZ+8b9bP9f+CDAArxpZlkAmC74AAAAASUVORK5CYII=' alt='' /></td>
                                            <td style='vertical-align: middle;'>&nbsp;</td>
                                            <td style='vertical-align: middle; text-align: right;' class='x1'>
                                            </td>
                                        </tr>
                                    </tbody>
                                </table>
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' width='370.5' height='56.7' class='x4'>
                                {{Mark}}
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper' height='37.8'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' class='xx8'>
                                {{DistributionCenter}}
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper' style='position: relative'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' width='19' height='68' class='xx15'>
                                收<br />件
                            </td>
                            <td width='261' class='xx10'>
                                <div style='height: 66px; overflow: hidden;'>
                                    {{ReceiverCompany}} {{ReceiverUserName}}&nbsp;{{ReceiverUserPhone}}<br />{{ReceiverAddressDetailed}}
                                </div>
                            </td>
                            <td class='vt' style='padding: 0;' rowspan='2'>
                                <div class='wa h30 xx12'>
                                    服务
                                </div>
                                <div class='wa h31'>
                                    <div style='display: none'>
                                        代收金额：￥元
                                    </div>
                                    <div style='display: none'>
                                        声明价值：￥${InsureAmount}元
                                    </div>
                                    付款方式：{{SendingMethod}}<br />计费重量：{{BillingWeight}}
                                </div>
                            </td>
                        </tr>
                        <tr>
                            <td style='padding: 0;' width='19' height='54' class='xx15'>寄件</td>
                            <td width='261' class='xx14'>
                                <div style='height: 44px; overflow: hidden;'>
                                    {{SenderCompany}} {{SenderUserName}}&nbsp;{{SenderUserPhone}}<br />{{SenderAddressDetailed}}
                                </div>
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper' height='94.5'>
                    <tbody>
                        <tr>
                            <td style='text-align: center; padding: 0;'>
                                <img height='56' width='270' src='data:image/gif;base64,{{BillCodebase64_270}}' /><br />{{BillCode}}
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper'>
                    <tbody>
                        <tr>
                            <td width='238' style='padding: 0;' class='xx16' height='71.8'>
                                <div class='guge'>
                                    快件送达收件人地址，经收件人或收件人（寄件人）允许的代收人签字，视为送达。您的签字代表您已验收此包裹，并已确认商品信息无误、包装完好、没有划痕、破损等表面质量问题。
                                </div>
                            </td>
                            <td width='132.3' style='padding: 0;' class='xx17' height='71.8'>
                                签收人：<br />
                                <br />时间:
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper table_first'>
                    <tbody>
                        <tr>
                            <td style='padding: 0;'>
                                <table class='no_border'>
                                    <tbody>
                                        <tr>
                                            <td style='vertical-align: middle; padding: 0;' width='113.4' height='55'><img class='logo' height='22' width='98.3' src='data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAKAAAAAgCAMAAACioYPHAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAABhQTFRF2OjwDlWkqtLkYqjPJp/ThcTfO323////8BxFMwAABGBJREFUeNrMWItuIyEMNHbs/f8/PntsnptNe6dWOqQmARZ2GL+G0vWfN/qdbbmZLl1h/7PZmvcv7U9oQz8XCp7HiDSjFaDK91tsSBwrlN+d0ZZ3okfx0RJdi26AoIu9qY9o/MDBfB2xz1l8CNHcndq9PQKkOOuKdrcIWRx+Egi4PqjOCF6eWIS3txFACI4yENC6y9lMH5ofe2+1DXU7drZM8uwB1wE2cbqMO69M4mstX5TnFD9KGCYG40Npes0d3+vbTR+tgBe4G+RL0yyJkNPCHLjLwuE3aQWQHq5BnwjkbzflfkqwDq6clDDYRUEOgdP+QeHxfJwHg86Yx8aEMIIkvCaH5orXXzRZnO26YucMT82jU0AnrQ9Jg3H8zIBQrAjAcEHDn9tYJ8DRBkLuI93h+E1vdGmJDQaGHssaAGVlUAsg5nGKXBEAFXEieOhtHtSBbwztjiZFWa3kmuQFWBFJDXiDPMdqYXF3wArXOMtmdq58pBUelvnhBCh3fLSFKu1xu/X1nQuCIoJHw6zWUQu1yoqI90wyFi5o0wVPgO/wvRaORm9JT3PWbnGmk5Ylt+WL3L+QkgN7JmRYwH+Cakoz01f4viDQdx0DVGQsJaOMeaFYIJ/YNCaSdiXc/nr/oVVrLJd/hY/3eqGjkhwVspuNsHNQwhnLGA2QF4xrvWLYTNySzoo5ZKp4knL58qZ5nhU1L9UNOe0AuIwQc8Vyy6VcKZfSdulhsLAPqEaZyFP4koHaaFRB3QCO/LLh2w3cu3cPWDmvLDizgnCsJ3MrsHBVvax4GEwcAIAzsaOk2pM+4+sh0KNCt8q2PKCbo+hxbDuEht2kCHUHs1MzfcY3E/jevT1wHeJq0qm0B3dovIzRo86Z7cFeyfQzvoNAWjPOSqksiEvCdPwI9JAK1bQG03ltiB7icxBY6CO+q4sB2vt0PkC/K/kf8cmrvGEEeg7o3n/x795JJr5zUgUhOjVzDfQ8nV3RJwLpH5itNd2vacHnafNQ9nrmkJ51tvk+LYhArwThRrImE6c6hryIhdIKEVVBim+tC0S4J9cafJcPantodujlRbtsjUd0YFcoZwfIqV0oU084fUBmiuhMRcDImUjdBv2H26B4lpIgq6KYnvClED8igG5imjatViUr6wIyHl81knIgxYy1nJIWClrq1hJKl+vq0MswvdP6jwQu2mZIabrhIzizlJShUoZmNCRt4OGWjEbZgFAzEOncUzqHlC8+Eqh8q2JYsNzoeIsCKRoY5bZotLrHZyrgUYotM3alDmndJ9Pi+NZNITwTeIvEyLtOneqp1aT/SEHFYGiOAKjlpT0v/OrfeRnJBMK5DeUtmve7yK11J3uXCUK40E1LulTn7kDQLVYswMIMF0iPa70qhv7ClSQsTEF0Wl/6cX+uBGSBwtnztq5WSqXu855kDJqmP+EAkXUk5AtcMJ7Dfx9yp58F6IQWqXT/z1TqCeqJmLY6Rn3+OmZ+8b9bP9f+CDAArxpZlkAmC74AAAAASUVORK5CYII=' alt='' /></td>
                                            <td style='vertical-align: middle; padding: 0;' height='55'>&nbsp;</td>
                                            <td style='vertical-align: middle; text-align: center; padding: 0;' height='55' width='257'><img height='30' width='176' src='data:image/gif;base64,{{BillCodebase64_176}}' />{{BillCode}}</td>
                                        </tr>
                                    </tbody>
                                </table>
                            </td>
                        </tr>
                    </tbody>
                </table>
                <table class='print_paper '>
                    <tbody>
                        <tr>
                            <td style='padding: 0;' width='20' height='45' class='xx15'>收件</td>
                            <td width='342' height='45.5' class='xx14'>
                                <div style='height: 44px; overflow: hidden;'>
                                    {{ReceiverCompany}} {{ReceiverUserName}}&nbsp;{{ReceiverUserPhone}}<br />{{ReceiverAddressDetailed}}
                                </div>
                            </td>
                        </tr>
                        <tr>
                            <td style='padding: 0;' width='20' height='45' class='xx15'>寄件</td>
                            <td width='342' height='45.5' class='xx14'>
                                <div style='height: 44px; overflow: hidden;'>
                                    {{SenderCompany}} {{SenderUserName}}&nbsp;{{SenderUserPhone}}<br />{{SenderAddressDetailed}}
                                </div>
                            </td>
                        </tr>
                        <tr>
                            <td height='110' colspan='2' style='padding: 0;'>
                                <table class='no_border'>
                                    <tbody>
                                        <tr>
                                            <td style='padding: 0;' height='90%' width='370' class='xx10'>
                                                <div class='f8' style='font-weight: normal;'>
                                                        数量：{{Quantity}} &nbsp;&nbsp;重量：{{BillingWeight}} &nbsp;&nbsp;{{Remark}}</div>
                                            </td>
                                        </tr>
                                        <tr>
                                            <td style='padding: 0;' width='370' class='xx18'>
                                                已检视
                                            </td>
                                        </tr>
                                    </tbody>
                                </table>
                            </td>
                        </tr>
                    </tbody>
                </table>
            </body>
            </html>";

            // Each text value is HTML-encoded before insertion, so characters such as <, & or a
            // quote in order data appear as text instead of being read as markup. A null value
            // stays null after HtmlEncode, and string.Replace with a null replacement removes the
            // placeholder, which leaves that slot blank.
            html = html.Replace("{{BillingWeight}}", WebUtility.HtmlEncode(BillingWeight));
            // The {{Remark}} slot receives GoodsName, which by now may hold the joined
            // descriptions instead of the names.
            html = html.Replace("{{Remark}}", WebUtility.HtmlEncode(GoodsName));
            html = html.Replace("{{Quantity}}", WebUtility.HtmlEncode(Quantity));
            // Mark and DistributionCenter come straight from mark.result, so they are encoded like
            // any other outside text.
            html = html.Replace("{{Mark}}", WebUtility.HtmlEncode(Mark));
            html = html.Replace("{{DistributionCenter}}", WebUtility.HtmlEncode(DistributionCenter));
            html = html.Replace("{{SendingMethod}}", WebUtility.HtmlEncode(SendingMethod));
            // Filling the receiver placeholders here updates both receiver blocks, the upper one
            // in 9pt bold and the lower one in 8pt, with the same encoded text.
            html = html.Replace("{{ReceiverCompany}}", WebUtility.HtmlEncode(ReceiverCompany));
            html = html.Replace("{{ReceiverUserName}}", WebUtility.HtmlEncode(ReceiverUserName));
            html = html.Replace("{{ReceiverUserPhone}}", WebUtility.HtmlEncode(ReceiverUserPhone));
            html = html.Replace("{{ReceiverAddressDetailed}}", WebUtility.HtmlEncode(ReceiverAddressDetailed));
            // The sender placeholders are likewise filled in both sender blocks.
            html = html.Replace("{{SenderCompany}}", WebUtility.HtmlEncode(SenderCompany));
            html = html.Replace("{{SenderUserName}}", WebUtility.HtmlEncode(SenderUserName));
            html = html.Replace("{{SenderUserPhone}}", WebUtility.HtmlEncode(SenderUserPhone));
            html = html.Replace("{{SenderAddressDetailed}}", WebUtility.HtmlEncode(SenderAddressDetailed));
            // Only the printed copies of the bill code are encoded. GenerateCode above received
            // the raw value, so the barcode images always encode the code exactly as it was passed
            // in.
            html = html.Replace("{{BillCode}}", WebUtility.HtmlEncode(BillCode));
            // The barcode strings are inserted without HtmlEncode. As base64 text they hold only
            // letters, digits, +, / and =, so they can sit inside the src attribute as they are.
            html = html.Replace("{{BillCodebase64_270}}", BillCodebase64_270);
            html = html.Replace("{{BillCodebase64_176}}", BillCodebase64_176);

            // Returns the filled document. The caller renders or prints it.
            return html;
        }
    }
}
