/*
 * Wraps the response output stream so that every byte still reaches the client while a text copy
 * builds up in memory. Each Write forwards the bytes first, then decodes that chunk with one decoder
 * of the current response's ContentEncoding, which keeps a character split between two chunks, and
 * appends it. When "</html>" in any case ends within a chunk, even if it began in the one before,
 * the handler receives everything captured so far. Each later chunk ending it raises the event
 * again with the longer text, and all other Stream members just forward.
 */
using System;
using System.IO;
using System.Web;
using System.Text;
using Elsalin.Utils.Config.UrlCache;

namespace Elsalin.Utils.Caching.UrlCache
{
    /// <summary>
    /// 定制页面响应过滤器，用于存取当前响应页面的HTML内容
    /// </summary>
    public class CustomResponseFilter : Stream
    {
        private Stream m_WrappedResponseStream;
        /// <summary>
        /// Never cleared, so each event carries the whole page from its first byte.
        /// </summary>
        private StringBuilder m_ResponseHtml;
        private Decoder m_Decoder;

        /// <summary>
        /// 当响应页面的写操作检测</html>时，便发生该事件,以便将内存中的HTML内容保存到文件系统中
        /// </summary>
        public event EventHandler<RawDataEventArgs> OnRawDataRecordedEvent;

        public CustomResponseFilter(Stream inputStream)
        {
            m_WrappedResponseStream = inputStream;
            m_ResponseHtml = new StringBuilder();
        }

        public override bool CanRead
        {
            get { return m_WrappedResponseStream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return m_WrappedResponseStream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return m_WrappedResponseStream.CanWrite; }
        }

        public override void Close()
        {
            m_WrappedResponseStream.Close();
        }

        public override void Flush()
        {
            m_WrappedResponseStream.Flush();
        }

        public override long Length
        {
            get { return m_WrappedResponseStream.Length; }
        }

        public override long Position
        {
            get
            {
                return m_WrappedResponseStream.Position;
            }
            set
            {
                m_WrappedResponseStream.Position = value;

            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return m_WrappedResponseStream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return m_WrappedResponseStream.Seek(offset, origin);
        }

        public override void SetLength(long length)
        {
            m_WrappedResponseStream.SetLength(length);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Forwarding comes first, so the client gets these bytes even if capturing or the
            // handler throws afterwards.
            m_WrappedResponseStream.Write(buffer, offset, count);
            // Reads HttpContext.Current, so this depends on a current request context.
            Encoding encoding = HttpContext.Current.Response.ContentEncoding;
            if (m_Decoder == null)
            {
                m_Decoder = encoding.GetDecoder();
            }
            char[] chars = new char[encoding.GetMaxCharCount(count)];
            string currentHtml = new string(chars, 0, m_Decoder.GetChars(buffer, offset, count, chars, 0));
            
            m_ResponseHtml.Append(currentHtml);

            //有</html>编码时要注意</html>可能是两个Write写进去的，例如[</] 和[html>]，所以连同前6个字符一起查找
            int searchStart = Math.Max(0, m_ResponseHtml.Length - currentHtml.Length - 6);
            if (m_ResponseHtml.ToString(searchStart, m_ResponseHtml.Length - searchStart).IndexOf("</html>", StringComparison.InvariantCultureIgnoreCase) > -1)
            {                
                OnRawDataRecordedEvent(this, new RawDataEventArgs(m_ResponseHtml.ToString()));
            }
        }
    }    
}
