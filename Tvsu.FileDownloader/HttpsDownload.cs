/*
 * Downloads one file at a time over HTTP or HTTPS into a temporary file, resuming from the byte
 * count already recorded on the FileDownloadInfo. StartDownload and OKOStartDownload run a retry
 * loop around an attempt method. Each attempt calls Init to build a fresh HttpWebRequest with
 * proxy and headers, asks for a range from the saved offset, and hands the response stream to a
 * write method. If the server answers a ranged request with a full 200 response, the temp file is
 * cleared and writing starts over at zero. The request, response, cancel flag and state are
 * instance fields shared by these steps, so calls on one instance must not overlap.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using Tvt.FileDownloader;
using Tvt.ConnectionSettings;

namespace Tvsu.FileDownloader
{
	/// <summary>
	/// Progress goes out either as a running byte count through downloadingDelegate or as a whole
	/// percentage per task index through okodownloadingDelegate; both paths share Init, GetProxy
	/// and the header logic.
	/// </summary>
	public class HttpsDownload : NetWorkDownloadBase, IFileDownloadBase
	{		
		/// <summary>
		/// Init recreates this on every attempt, and the attempt method reads it to add the range
		/// and get the response.
		/// </summary>
		private HttpWebRequest webRequest = null;
		/// <summary>
		/// Holds the last response, which GetResponseHeader reads; it stays assigned after the
		/// attempt's finally closes it.
		/// </summary>
		private HttpWebResponse webResponse = null;
		/// <summary>
		/// Set to DOWNLOADING when a start method begins and back to IDLE in its finally, with both
		/// writes under lock(this); Cancel only acts while it is DOWNLOADING.
		/// </summary>
		private DOWNLOADING_STATES downloadingstates = DOWNLOADING_STATES.IDLE;

		public HttpsDownload(ConnectionSettingsBean connBean)
		{
			// GetProxy reads these settings each time Init builds a request.
			connectionBean = connBean;
		}

		/// <summary>
		/// Copies requestHeaders onto webRequest, so it must run after Init has created the
		/// request. Accept, Content-Type, Content-Length and User-Agent go through their
		/// HttpWebRequest properties because the Headers collection rejects those names; every
		/// other key is added as it is.
		/// </summary>
		private void setRequestHeaders()
		{
			if(requestHeaders != null)
			{
				IDictionaryEnumerator en = requestHeaders.GetEnumerator();
				while(en.MoveNext())
				{
					string key = (string) en.Entry.Key;
					string val = (string) en.Entry.Value;
					// Each header is set in its own try, so a failure such as a non-numeric
					// Content-Length value is logged and the remaining headers are still applied.
					try
					{
						switch(key)
						{
							case ACCEPT:
							{
								webRequest.Accept = val;
								break;
							}
							case CONTENT_TYPE:
							{
								webRequest.ContentType = val;
								break;
							}
							case CONTENT_LENGTH:
							{
								webRequest.ContentLength = int.Parse(val);
								break;
							}
							case USER_AGENT:
							{
								webRequest.UserAgent = val;
								break;
							}
							default:
							{
								webRequest.Headers.Add(key,val);
								break;
							}
						}
					}
					catch(Exception e)
					{
						logger.Info("An error ocurred while setting the header: " + key,e);
					} 
				}
			}
		}

		/// <summary>
		/// Returns null when no response has been received yet or the header is absent from it.
		/// </summary>
		public string GetResponseHeader(string header)
		{
			if(webResponse != null)
			{
				return webResponse.Headers[header];
			}
			return null;
		}

		/// <summary>
		/// Builds the proxy for a request from the connection settings. DIRECT gives null, which
		/// Init turns into an empty proxy so system settings are not used. SOCKS_PROXY throws. Any
		/// other type gives a WebProxy on HostAddress, with HostPort only when it is non-zero.
		/// </summary>
		private WebProxy GetProxy(ConnectionSettingsBean connBean)
		{
			WebProxy proxy = null;
			NetworkCredential nc = null;
			if(connBean.ConnectionType == CONNECTION_TYPE.DIRECT)
			{
				logger.Info("Connection type set to DIRECT in ConnectionSettingsBean");
				return proxy;
			}
			else if(connBean.ConnectionType == CONNECTION_TYPE.SOCKS_PROXY)
			{
				Logger.Info("Unexpected error, you shouldn't have a Socks proxy configuration when using a DirectFileDownloader instance.");
				throw new ConnectException("Can't use this implementation to connect with a Socks proxy");
			}
			
			if(connBean.HostAddress != null)
			{
				logger.Info("The proxy server is-> " + connBean.HostAddress);
				if(connBean.HostPort != 0)
				{
					logger.Info("The host port is-> " + connBean.HostPort);
					proxy = new WebProxy(connBean.HostAddress,connBean.HostPort);
				}
				else
				{
					proxy = new WebProxy(connBean.HostAddress);
				}
				// Credentials are attached only when authentication is required; then a User is
				// mandatory, while a missing Password becomes an empty string.
				if(connBean.NeedsAuthentication)
				{
					logger.Info("The proxy server requires authentication");
					if(connBean.User != null)
					{
						if(connBean.Password != null)
						{
							logger.Info("Password set to connect to the proxy server");
							nc = connBean.NetworkCredential(connBean.User,connBean.Password);
						}
						else
						{
							logger.Info("No password set to connect to the proxy server");
							nc = connBean.NetworkCredential(connBean.User,"");
						}						
						proxy.Credentials = nc;
					}
					else
					{
						logger.Info("Authentication required but not User was provided");
						throw new ConnectException("Authentication required but not User was provided");
					}
				}
			}
			else
			{
				logger.Info("The connection type was to a proxy server but not HostAddress was provided");
				throw new ConnectException("The connection type was to a proxy server but not HostAddress was provided");
			}			
			return proxy;
		}

		/// <summary>
		/// Cancel current Downloading
		/// </summary>
		public void Cancel()
		{
			// Only sets the flag while a download runs, so a call while idle is dropped; each
			// start method also resets the flag to false before its first attempt.
			if (downloadingstates == DOWNLOADING_STATES.DOWNLOADING)
			{
				lock(this)
				{
					cancel = true;
				}
			}
		}

		#region IFileDownloadBase 成员

		/// <param name="fileInfo">一个文件下载信息，指定了DownloadSize（从文件的哪个位置开始下载）</param>
		public void Init(FileDownloadInfo fileInfo)
		{
			try
			{
				// Returns before a request is created, so a complete file leaves webRequest as it
				// was; the attempt method checks IsAlreadyDownload again right after Init and
				// stops there.
				if (IsAlreadyDownload(fileInfo))
				{
					return;
				}

				//begin time tracking
				fileInfo.Begin();

				if (IsCancel(fileInfo))
				{
					return;
				}

				if (IsCancel(fileInfo))
				{
					return;
				}

				//Download start

				webRequest = (HttpWebRequest) WebRequest.Create(fileInfo.Bean.ServerPath);

				// GetProxy can throw ConnectException for SOCKS or incomplete proxy settings; the
				// catch below rethrows it to the attempt method.
				WebProxy proxy = GetProxy(connectionBean);
				if(proxy != null)
				{
					webRequest.Proxy = proxy;
				}
				else
				{
					//we won't use the system proxy settings, we will always use the proxy accodingly to the settings saved in the SettingsMnager class or none having the option to use a direct connection
					webRequest.Proxy = System.Net.GlobalProxySelection.GetEmptyWebProxy();
				}

				//add the User Agent when connecting to the web server
				if ((userAgent != null) && (userAgent != String.Empty) )
				{
					// The user agent is added to requestHeaders before setRequestHeaders runs, so
					// it reaches the request through the UserAgent property.
					AddRequestHeader(USER_AGENT,userAgent);
				}

				setRequestHeaders();

				if (IsCancel(fileInfo))
				{
					return;
				}
						
				// Redirect and method settings come from the base class and are applied to each
				// new request.
				webRequest.AllowAutoRedirect = AllowRedirect;
				webRequest.Method = Method;
				Logger.Severe("Debug Log: Init method:" + method);

				// For HEAD requests the connection is not kept alive after the response.
				if (Method.ToUpper() == HEAD_METHOD)
				{
					webRequest.KeepAlive = false;
					Logger.Severe("Debug Log: Init method here i set keepalive to false:" + fileInfo.Bean.ServerPath);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <param name="fileInfo">一个文件下载信息，指定了DownloadSize（从文件的哪个位置开始下载）</param>
		/// <param name="downDelegate">下载过程中的回调函数</param>
		public void StartDownload(FileDownloadInfo fileInfo,downloadingDelegate downDelegate)
		{
			//Only one file can be downloading at one time.
			if (this.Request != null)
			{
				return;
			}

			//reset cancel flag
			lock(this)
			{
				// Cancel takes effect only after this point, because it ignores calls while the
				// state is not DOWNLOADING.
				cancel = false;
				downloadingstates = DOWNLOADING_STATES.DOWNLOADING;
			}

			try
			{
				// i counts attempts that ended asking for a retry. With retryLimit 2, attempts 1
				// and 2 each end in a wait. A third NeedRetryAgain pushes i to 3, marks the file
				// Failed and stops, so at most retryLimit + 1 attempts are made.
				int i = 0;
				do
				{
					if (IsCancel(fileInfo))
					{
						return;
					}

					doDownloadByHttps(fileInfo,downDelegate);

					if (IsCancel(fileInfo))
					{
						return;
					}

					if(fileInfo.DlStatus == FileDownloadStatus.NeedRetryAgain)
					{
						i++;
						if (i <= retryLimit)
						{
							Logger.Info("Failed request in attempt #" + (i-1) + ", wait for " + retryWaitTime + " seconds.");
							// Thread.Sleep takes milliseconds, so the wait is retryWaitTime
							// multiplied by SECOND milliseconds, and it blocks the calling thread.
							System.Threading.Thread.Sleep(retryWaitTime*SECOND);
						}
						else
						{
							fileInfo.DlStatus = FileDownloadStatus.Failed;
							break;
						}
						if (IsCancel(fileInfo))
						{
							return;
						}
					}
					else
					{
						// Any status other than NeedRetryAgain after an attempt ends the loop and
						// leaves that status on fileInfo for the caller.
						break;
					}
				}
				while(i <= retryLimit);

			}
			catch(Exception e)
			{
				// Exceptions from an attempt are not retried: the file is marked Failed and the
				// exception propagates.
				fileInfo.DlStatus  = FileDownloadStatus.Failed;
				Logger.Info("An exception ocurred while downloading " + fileInfo.Bean.ServerPath + "\n\tStatus set to FAILED",e);
				throw e;
			}
			finally
			{
				//for time tracking
				if (fileInfo != null)
				{
					// The finally runs on every exit, including the early returns on cancel, so
					// timing ends whenever fileInfo is set and the state goes back to IDLE.
					fileInfo.End();
				}

				lock(this)
				{
					downloadingstates = DOWNLOADING_STATES.IDLE;
				}
			}
		}
		//AMT55525
		public void OKOStartDownload(FileDownloadInfo fileInfo,okodownloadingDelegate okodownDelegate,uint taskIndex)
		{
			//Only one file can be downloading at one time.
			if (this.Request != null)
			{
				return;
			}

			//reset cancel flag
			lock(this)
			{
				cancel = false;
				downloadingstates = DOWNLOADING_STATES.DOWNLOADING;
			}

			try
			{
				// Same retry rule as StartDownload, with taskIndex added to the log lines and
				// passed through to the attempt.
				int i = 0;
				do
				{
					if (IsCancel(fileInfo))
					{
						return;
					}

					OKOdoDownloadByHttps(fileInfo,okodownDelegate,taskIndex);
					

					if (IsCancel(fileInfo))
					{
						return;
					}

					if(fileInfo.DlStatus == FileDownloadStatus.NeedRetryAgain)
					{
						i++;
						if (i <= retryLimit)
						{
							Logger.Info("Failed request in attempt #" + (i-1) + ", wait for " + retryWaitTime + " seconds." + " taskIndex:" + taskIndex.ToString());
							System.Threading.Thread.Sleep(retryWaitTime*SECOND);
						}
						else
						{
							fileInfo.DlStatus = FileDownloadStatus.Failed;
							break;
						}
						if (IsCancel(fileInfo))
						{
							return;
						}
					}
					else
					{
						break;
					}
				}
				while(i <= retryLimit);

			}
			catch(Exception e)
			{
				fileInfo.DlStatus  = FileDownloadStatus.Failed;
				Logger.Info("An exception ocurred while downloading " + fileInfo.Bean.ServerPath  + " taskIndex:" + taskIndex.ToString()  + "\n\tStatus set to FAILED",e);
				throw e;
			}
			finally
			{
				//for time tracking
				if (fileInfo != null)
				{
					// Ends timing through OKOEnd instead of End; it receives the callback and
					// taskIndex.
					fileInfo.OKOEnd(okodownDelegate,taskIndex);
				}

				lock(this)
				{
					downloadingstates = DOWNLOADING_STATES.IDLE;
				}
			}
		}
		#endregion

		/// <summary>
		/// One attempt: a fresh request from Init, a Range request from the saved offset, then
		/// writing the body to the temp file. WebException is logged and not rethrown except for
		/// TrustFailure, so a failed attempt usually returns normally and the retry decision rests
		/// on fileInfo.DlStatus; other exceptions propagate.
		/// </summary>
		private void doDownloadByHttps(FileDownloadInfo fileInfo, downloadingDelegate downDelegate)
		{
			Stream stream = null;
			
			//AMT41298 the remote server decides to restart download from beginning or not
			bool bClear = false;

			try
			{
				Init(fileInfo);

				if (IsAlreadyDownload(fileInfo))
				{
					// A complete file still reports its final size once, so the callback sees the
					// end of the download.
					if (downDelegate != null)
					{
						//download file already completed
						downDelegate(fileInfo.DownloadSize);                            
					}
					return;
				}

				if (IsCancel(fileInfo))
				{
					return;
				}

				//begin to download
				webRequest.AddRange(fileInfo.DownloadSize);
				// The request carries a Range header starting at DownloadSize. A server that
				// honours it answers 206; one that ignores it answers 200 with the whole file.
				webResponse = (HttpWebResponse) webRequest.GetResponse();
				//AMT41298 if should restart download from beginning
				if (fileInfo.DownloadSize != 0 && webResponse.StatusCode == HttpStatusCode.OK)
				{
					// Example: with 4096 bytes already saved, a 200 reply means the body starts at
					// byte 0. The offset is reset, the callback receives -999 instead of a byte
					// count, and bClear makes writeToFile empty the temp file before writing.
					fileInfo.DownloadSize = 0;
					if (downDelegate != null)
					{
						downDelegate(-999);
					}
					bClear = true;
				}

				if (IsCancel(fileInfo))
				{
					return;
				}

				stream = webResponse.GetResponseStream();

				if (IsCancel(fileInfo))
				{
					return;
				}

				if (IsCancel(fileInfo))
				{
					return;
				}

				//AMT41298
				writeToFile(fileInfo, stream, downDelegate, bClear);

				if (IsCancel(fileInfo))
				{
					return;
				}
			}
			catch(WebException webException)
			{
				if (webException.InnerException != null)
				{
					Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion content string:" + webException.InnerException.ToString() + " uri:" + fileInfo.Bean.ServerPath);
					
					if (webException.InnerException is WebException)
					{
						WebException innerException = webException.InnerException as WebException;
						if (innerException.Response != null)
						{
							int statusCode = (int)((HttpWebResponse)innerException.Response).StatusCode;
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is WebExcpetion, StatusCode is:" + statusCode);
						}
						else
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is WebExcpetion, response is null");
						}
					}
					else
					{
						if (webException.InnerException.StackTrace != null)
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion StackTrace: " + webException.InnerException.StackTrace);
						}
						else
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion, stack trace is null");
						}

						if (webException.InnerException.Message != null)
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion message: " + webException.InnerException.Message);
						}
						else
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion, Message is null");
						}

						if (webException.InnerException.Source != null)
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion Source: " + webException.InnerException.Source);
						}
						else
						{
							Logger.Severe("Debug Log: InterExcpetion is not WebExcpetion, source is null");
						}
					}
				}
				else
				{
					Logger.Severe("Debug Log: doDownloadByHttps InterException is null, uri:" + fileInfo.Bean.ServerPath);
				}

				Logger.Severe("Debug Log doDownloadByHttps webException message:" + webException.Message);

				// A certificate or secure-channel failure becomes CertificateValidationException
				// and leaves the method, unlike the other web errors below.
				if (webException.Status == WebExceptionStatus.TrustFailure)
				{
					throw new CertificateValidationException("Error at DirectFileDownloader when validating certificates, or a secure channel cannot be established.");
				}

				if (webException.Status == WebExceptionStatus.NameResolutionFailure)
				{
					// A failed name lookup has no response, so responseStatus is set to -1; when a
					// response exists, its HTTP status code overwrites this.
					responseStatus = -1;
				}

				if (webException.Response != null)
				{
					responseStatus = (int)((HttpWebResponse)webException.Response).StatusCode;
					Logger.Severe("Debug Log server path: " + fileInfo.Bean.ServerPath + " responseStatus:" + responseStatus);
					// The error response is closed here because the finally only closes
					// webResponse, which the failing GetResponse call did not assign.
					webException.Response.Close();
				}

				if (webException.StackTrace != null)
				{
					Logger.Severe("Debug Log server path: " + fileInfo.Bean.ServerPath + " webException.StackTrace:" + webException.StackTrace);
				}
			}
			catch(ProtocolViolationException e)
			{
				Logger.Info("Protocol Error: "+ e.Message,e);
				throw e;
			}
			catch(UriFormatException e)
			{
				Logger.Info("URI Format Error: "+ e.Message,e);
				throw e;
			}
			catch(NotSupportedException e)
			{
				Logger.Info("NotSupported Error: "+ e.Message,e);
				throw e;
			}
			catch(IOException e)
			{
				Logger.Info("I/O Error: "+ e.Message,e);
				throw e;
			}
			catch (Exception e)
			{
				Logger.Info("Unexpected Error: "+ e.Message,e);
				throw e;
			}
			finally
			{
				// The response and stream are closed on every path, including cancel returns and
				// exceptions.
				if(webResponse != null)
				{
					webResponse.Close();
				}

				if(stream != null)
				{
					stream.Close();
				}

			}
		}

		// AMT55525
		private void OKOdoDownloadByHttps(FileDownloadInfo fileInfo, okodownloadingDelegate okodownDelegate,uint taskIndex)
		{
			// Same attempt as doDownloadByHttps, but progress goes to the callback as
			// DOWNLOAD_MSG_INFO reports carrying a whole percentage for taskIndex.
			Stream stream = null;
			
			bool bClear = false;

			try
			{
				Init(fileInfo);

				if (IsAlreadyDownload(fileInfo))
				{
					if (okodownDelegate != null)
					{
						//download file already completed
						DOWNLOAD_MSG_INFO msgInfo = new DOWNLOAD_MSG_INFO();
						msgInfo.msg_type = DOWNLOAD_MSG_TYPE.MSG_REPORT;
						// The percentage uses integer division, so 15,000 of 20,000 bytes gives
						// 75; TotalSize must be non-zero here.
						msgInfo.iPercentage = (uint)(fileInfo.DownloadSize*100/fileInfo.TotalSize);

						okodownDelegate(msgInfo,taskIndex);                        
					}
					return;
				}

				if (IsCancel(fileInfo))
				{
					return;
				}

				//begin to download
				webRequest.AddRange(fileInfo.DownloadSize);
				webResponse = (HttpWebResponse) webRequest.GetResponse();
				//if should restart download from beginning
				if (fileInfo.DownloadSize != 0 && webResponse.StatusCode == HttpStatusCode.OK)
				{
					fileInfo.DownloadSize = 0;
					// On a restart the report carries 0 percent. The message is built even when no
					// callback is set.
					DOWNLOAD_MSG_INFO msgInfo = new DOWNLOAD_MSG_INFO();
						msgInfo.msg_type = DOWNLOAD_MSG_TYPE.MSG_REPORT;
						msgInfo.iPercentage = 0;

					if (okodownDelegate != null)
					{
						okodownDelegate(msgInfo,taskIndex);
					}
					
					bClear = true;
				}

				if (IsCancel(fileInfo))
				{
					return;
				}

				stream = webResponse.GetResponseStream();

				if (IsCancel(fileInfo))
				{
					return;
				}

				if (IsCancel(fileInfo))
				{
					return;
				}

				OKOwriteToFile(fileInfo, stream,okodownDelegate,taskIndex, bClear);

				if (IsCancel(fileInfo))
				{
					return;
				}
			}
			catch(WebException webException)
			{
				if (webException.InnerException != null)
				{
					Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion content string:" + webException.InnerException.ToString() + " uri:" + fileInfo.Bean.ServerPath + " taskIndex:" + taskIndex.ToString());
					
					if (webException.InnerException is WebException)
					{
						WebException innerException = webException.InnerException as WebException;
						if (innerException.Response != null)
						{
							int statusCode = (int)((HttpWebResponse)innerException.Response).StatusCode;
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is WebExcpetion, StatusCode is:" + statusCode + " taskIndex:" + taskIndex.ToString());
						}
						else
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is WebExcpetion, response is null taskIndex:" + taskIndex.ToString());
						}
					}
					else
					{
						if (webException.InnerException.StackTrace != null)
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion StackTrace: " + webException.InnerException.StackTrace + " taskIndex:" + taskIndex.ToString());
						}
						else
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion, stack trace is null taskIndex:" + taskIndex.ToString());
						}

						if (webException.InnerException.Message != null)
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion message: " + webException.InnerException.Message + " taskIndex:" + taskIndex.ToString());
						}
						else
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion, Message is null taskIndex:" + taskIndex.ToString());
						}

						if (webException.InnerException.Source != null)
						{
							Logger.Severe("Debug Log: doDownloadByHttps InterExcpetion is not WebExcpetion Source: " + webException.InnerException.Source + " taskIndex:" + taskIndex.ToString());
						}
						else
						{
							Logger.Severe("Debug Log: InterExcpetion is not WebExcpetion, source is null taskIndex:" + taskIndex.ToString());
						}
					}
				}
				else
				{
					Logger.Severe("Debug Log: doDownloadByHttps InterException is null, uri:" + fileInfo.Bean.ServerPath  + " taskIndex:" + taskIndex.ToString());
				}

				Logger.Severe("Debug Log doDownloadByHttps webException message:" + webException.Message + " taskIndex:" + taskIndex.ToString());

				if (webException.Status == WebExceptionStatus.TrustFailure)
				{
					throw new CertificateValidationException("Error at DirectFileDownloader when validating certificates, or a secure channel cannot be established.");
				}

				if (webException.Status == WebExceptionStatus.NameResolutionFailure)
				{
					responseStatus = -1;
				}

				if (webException.Response != null)
				{
					responseStatus = (int)((HttpWebResponse)webException.Response).StatusCode;
					Logger.Severe("Debug Log server path: " + fileInfo.Bean.ServerPath + " responseStatus:" + responseStatus);
					webException.Response.Close();
				}

				if (webException.StackTrace != null)
				{
					Logger.Severe("Debug Log server path: " + fileInfo.Bean.ServerPath + " webException.StackTrace:" + webException.StackTrace + " taskIndex:" + taskIndex.ToString());
				}
			}
			catch(ProtocolViolationException e)
			{
				Logger.Info("Protocol Error: "+ e.Message + " taskIndex:" + taskIndex.ToString(),e);
				throw e;
			}
			catch(UriFormatException e)
			{
				Logger.Info("URI Format Error: "+ e.Message + " taskIndex:" + taskIndex.ToString(),e);
				throw e;
			}
			catch(NotSupportedException e)
			{
				Logger.Info("NotSupported Error: "+ e.Message + " taskIndex:" + taskIndex.ToString(),e);
				throw e;
			}
			catch(IOException e)
			{
				Logger.Info("I/O Error: "+ e.Message + " taskIndex:" + taskIndex.ToString(),e);
				throw e;
			}
			catch (Exception e)
			{
				Logger.Info("Unexpected Error: "+ e.Message + " taskIndex:" + taskIndex.ToString(),e);
				throw e;
			}
			finally
			{
				if(webResponse != null)
				{
					webResponse.Close();
				}

				if(stream != null)
				{
					stream.Close();
				}

			}
		}

		/// <summary>
		/// Writes the response body into the temp file from offset DownloadSize, advancing
		/// DownloadSize per block and reporting the running total. It records the response status
		/// and calls checkHttpsStatus only when the stream ends without a cancel; the cancel
		/// returns skip that step.
		/// </summary>
		private void writeToFile(FileDownloadInfo fileInfo, Stream stream, downloadingDelegate downDelegate, bool Clear)
		{
			FileStream fs = null;
			// Backslashes become forward slashes before the path is used for the file and for
			// deriving the config path.
			string downPath = fileInfo.TempFilePath.Replace("\\", "/");
			try
			{
				//AMT41298 clear temp file and download cfg file
				if (Clear)
				{
					try
					{
						// The companion config file is named by replacing ".$tmp" in the temp path
						// with ".$tmp.cfg".
						string ConfigPath = downPath.Replace(".$tmp", ".$tmp.cfg");
						System.IO.File.Delete(ConfigPath);
						// Opening a StreamWriter with append false and closing it leaves the temp
						// file empty. Any failure while clearing is ignored and writing continues.
						StreamWriter writer = new StreamWriter(downPath, false);
						writer.Close();
					}
					catch 
					{
					}

				}
				// OpenOrCreate keeps existing bytes, so a resumed download continues after them
				// once Seek moves to DownloadSize.
				fs = new System.IO.FileStream(downPath, System.IO.FileMode.OpenOrCreate);
				fs.Seek(fileInfo.DownloadSize,System.IO.SeekOrigin.Begin);

				if (IsCancel(fileInfo))
				{
					return;
				}

				// Each call reads up to BlockSize bytes; Read may return fewer, and only len bytes
				// of each read are written.
				byte[] buffer = new byte[BlockSize];
				int len = stream.Read(buffer,0,BlockSize);

				// 0转入数据块是否被中断
				if(IsCancel(fileInfo))
				{
					return;
				}

				while (len > 0)
				{
					if (IsCancel(fileInfo))
					{
						return;
					}

					// 1转入数据块中断分支
					fs.Write(buffer,0,len);
					// DownloadSize advances right after each write with no cancel check between,
					// so after a cancel it still matches the bytes written for the next resume.
					fileInfo.DownloadSize += len;

					if (downDelegate != null)
					{
						downDelegate(fileInfo.DownloadSize);
					}

					if (IsCancel(fileInfo))
					{
						return;
					}

					// 2转入读取数据块大小循环分支
					len = stream.Read(buffer,0,BlockSize);

					// 3转入读取数据块大小，继续循环分支
					if (IsCancel(fileInfo))
					{
						return;
					}
				} // 4 从数据块大小的读取循环跳出，进入其他分支

				// Reached only when Read returns 0; the status of the ranged response is stored
				// before checkHttpsStatus is called on fileInfo.
				responseStatus = (int)webResponse.StatusCode;

				checkHttpsStatus(fileInfo);
			}
			catch(Exception e)
			{
				Logger.Info("Exception while reading from the response stream",e);
				throw e;
			}
			finally
			{
				if(fs != null)
				{
					fs.Close();
				}
			}
		}

		//AMT55525
		private void OKOwriteToFile(FileDownloadInfo fileInfo, Stream stream, okodownloadingDelegate okodownDelegate, uint taskIndex, bool Clear)
		{
			// Writes and clears the file the same way as writeToFile, but progress goes out as a
			// percentage report and only when the whole percentage changes.
			FileStream fs = null;
			string downPath = fileInfo.TempFilePath.Replace("\\", "/");
			try
			{
				//clear temp file and download cfg file
				if (Clear)
				{
					try
					{
						string ConfigPath = downPath.Replace(".$tmp", ".$tmp.cfg");
						System.IO.File.Delete(ConfigPath);
						StreamWriter writer = new StreamWriter(downPath, false);
						writer.Close();
					}
					catch 
					{
					}

				}
				fs = new System.IO.FileStream(downPath, System.IO.FileMode.OpenOrCreate);
				fs.Seek(fileInfo.DownloadSize,System.IO.SeekOrigin.Begin);

				if (IsCancel(fileInfo))
				{
					return;
				}

				byte[] buffer = new byte[BlockSize];
				int len = stream.Read(buffer,0,BlockSize);

				if (IsCancel(fileInfo))
				{
					return;
				}

				// 0xff starts outside 0 to 100, so the first block produces a report while
				// percentages stay in that range.
				uint iPercentage = 0x000000ff;
				while (len > 0)
				{
					if (IsCancel(fileInfo))
					{
						return;
					}

					fs.Write(buffer,0,len);
					fileInfo.DownloadSize += len;

					if (okodownDelegate != null)
					{
						// Example: TotalSize 200,000 and blocks of 4,096 bytes give 2, 4, 6
						// percent and so on. A block that leaves the whole percentage unchanged
						// sends nothing, so at most one report goes out per percent.
						uint tmpPercentage = (uint)(fileInfo.DownloadSize*100/fileInfo.TotalSize);
						if (iPercentage != tmpPercentage)
						{
							DOWNLOAD_MSG_INFO msgInfo = new DOWNLOAD_MSG_INFO();
							msgInfo.msg_type = DOWNLOAD_MSG_TYPE.MSG_REPORT;
							msgInfo.iPercentage = tmpPercentage;
							okodownDelegate(msgInfo,taskIndex);
							iPercentage = tmpPercentage;
						}
					}

					if (IsCancel(fileInfo))
					{
						return;
					}

					len = stream.Read(buffer,0,BlockSize);

					if (IsCancel(fileInfo))
					{
						return;
					}
				}

				// As in writeToFile, the status is recorded and checked only after the stream ends
				// without a cancel.
				responseStatus = (int)webResponse.StatusCode;

				checkHttpsStatus(fileInfo);
			}
			catch(Exception e)
			{
				Logger.Info(String.Format("Exception while reading from the response stream {0}, taskIndex: {1}",e.Message,taskIndex.ToString()) );
				throw e;
			}
			finally
			{
				if(fs != null)
				{
					fs.Close();
				}
			}
		}
	}
}
