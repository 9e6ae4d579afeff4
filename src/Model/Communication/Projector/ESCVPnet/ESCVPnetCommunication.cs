/*
 * Finds projectors by sending an ESC/VP.net Hello datagram and collecting Hello replies on UDP
 * port 3629. Search binds one receiving socket and starts a receive loop on the thread pool. It
 * then broadcasts through every network adapter or unicasts to each address in the search ranges
 * and list, and blocks until the loop ends or param.CancelTokenSearch is cancelled. Each reply
 * with headers becomes a SearchResultDataESCVPnet passed to param.NotifySearchResultFound. The
 * sender and the loop share udpRecvServer and the isUnicastSendEnd flag, and both socket and token
 * source are released on every exit.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.Search;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    class ESCVPnetCommunication
    {
        /// <summary>
        /// Seconds of silence that end the receive loop; the unicast sender also reuses the number
        /// as a 10 ms pause between datagrams.
        /// </summary>
        private const int TimeoutSearchReceive        = 10;

        // タイムアウト(5sec)
        public const int EscVpTcpCommunicationTimeout = 5;

        // Port番号(3629)
        public const int ESCVPnetPort = 3629;

        /// <summary>
        /// ESC/VP.net アドレス検索
        /// </summary>
        public static int Search(SearchParam param, SearchData searchData)
        {
            string TAGNAME = "ESCVPnet.Search";
            int retSearch = 0;
            // Written by the sending code and read by the receive loop. While it is false in a
            // unicast search, a receive timeout does not end the loop, since addresses not yet
            // probed may still answer.
            bool isUnicastSendEnd = false;

            // Each pass waits for one datagram and reports it if it is a Hello with headers. The
            // loop returns 0 on a timeout (after unicast sending is done), on cancellation, or on
            // any failure other than a socket error.
            Func<UdpClient, CancellationTokenSource, int> asyncFunc = (UdpClient udpClient, CancellationTokenSource cancelToken) =>
            {
                string TAGNAME_FUNC = "ESCVPnet.Search.UdpServer";
                Tools.DebugLog(TAGNAME_FUNC, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");

                Task<UdpReceiveResult> task = null;
                while (true)
                {
                    string ipAddr = "";
                    byte[] recvData = null;

                    // 受信処理
                    try
                    {
                        if (cancelToken.IsCancellationRequested) { throw new OperationCanceledException(); }
                        // A fresh 10 000 ms timeout per datagram, so the loop ends only after a 10
                        // s gap with no arrivals, not 10 s after the search began.
                        CancellationTokenSource timeout = new CancellationTokenSource(TimeoutSearchReceive * 1000);

                        // サーチ受信
                        // A receive left pending by a timeout is waited on again, not replaced.
                        if (task == null || task.IsFaulted || task.IsCanceled) { task = udpClient.ReceiveAsync(); }
                        task.Wait(timeout.Token);

                        ipAddr = task.Result.RemoteEndPoint.Address.ToString();
                        recvData = task.Result.Buffer.ToArray();
                        task = null;
                    }
                    catch (AggregateException ex)
                    {
                        Tools.DebugLog(TAGNAME_FUNC, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- AggregateException");
                        // The loop goes on only when every inner exception is exactly
                        // SocketException, and a subclass does not count; one other type ends it.
                        bool hasNotSocketException = true;
                        foreach (var iex in ex.Flatten().InnerExceptions)
                        {
                            Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, TAGNAME_FUNC, iex);

                            if (!(iex.GetType() == typeof(System.Net.Sockets.SocketException)))
                            {
                                hasNotSocketException = false;
                            }
                        }
                        if (hasNotSocketException) { continue; }
                        break;
                    }
                    catch (SocketException ex)
                    {
                        // SocketExceptionが発生した場合は無視して継続
                        Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, TAGNAME_FUNC, ex);
                        continue;
                    }
                    catch (OperationCanceledException)
                    {
                        // A timeout ends the loop at once in a broadcast search, but in a unicast
                        // search only after all datagrams have been sent; cancellation always ends it.
                        if (searchData.Kind == SearchKind.Unicast && !isUnicastSendEnd && !cancelToken.IsCancellationRequested)
                        {
                            Tools.DebugLog(TAGNAME_FUNC, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- OperationCanceledException [continue]");
                            continue;
                        }
                        Tools.DebugLog(TAGNAME_FUNC, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- OperationCanceledException");
                        break;
                    }
                    catch (Exception ex)
                    {
                        Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, TAGNAME_FUNC, ex);
                        break;
                    }

                    ESCVPnetCommand recvCommand = new ESCVPnetCommand();
                    // Datagrams that fail to parse, are not Hello or carry no headers are dropped
                    // silently, and the loop waits for the next.
                    if (ESCVPnetCommand.ParseCommand(recvData, ref recvCommand))
                    {
                        if (ESCVPnetCommand.ESCVPnetCommandType.Hello == recvCommand.GetESCVPnetCommandType())
                        {
                            if (0 < recvCommand.Headers.Count())
                            {
                                // These defaults stay when a reply lacks the matching header; if a
                                // header type repeats, the last one wins.
                                string ipName = "";
                                byte IMType = 0;
                                byte ProjectCmdType = 0;

                                for (int idx = 0; idx < recvCommand.Headers.Count(); idx++)
                                {
                                    switch (recvCommand.Headers[idx].Type)
                                    {
                                        case ESCVPnetCommandHeader.HeaderType.ProjectorName:
                                            // Every NUL is removed, not only trailing ones.
                                            ipName = Encoding.ASCII.GetString(recvCommand.Headers[idx].Data);
                                            ipName = ipName.Replace("\0", "");
                                            break;
                                        case ESCVPnetCommandHeader.HeaderType.IMType:
                                            IMType = recvCommand.Headers[idx].Attribute;
                                            break;
                                        case ESCVPnetCommandHeader.HeaderType.ProjectorCommandType:
                                            ProjectCmdType = recvCommand.Headers[idx].Attribute;
                                            break;
                                    }
                                }
                                Tools.DebugLog(TAGNAME_FUNC, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Recv [{0}] [{1}] [{2}] [{3}]", ipAddr, ipName, IMType, ProjectCmdType);

                                // The address is the datagram's source and the port is always
                                // ESCVPnetPort; nothing in the reply sets either.
                                SearchResultDataESCVPnet recvSearchResult = new SearchResultDataESCVPnet(ipAddr, ESCVPnetPort, ipName, IMType, ProjectCmdType);
                                param.NotifySearchResultFound(recvSearchResult);
                            }
                        }
                    }
                }

                Tools.DebugLog(TAGNAME_FUNC, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- End.");
                return 0;
            };

            UdpClient udpRecvServer = null;
            try
            {
                // A cancel requested earlier skips the whole search, though the finally block
                // still runs.
                if (param.IsRequestCancel) { throw new OperationCanceledException(); }

                param.CancelTokenSearch = new CancellationTokenSource();

                Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Create Search.UdpServer.");

                // Bound to port 3629 on all local addresses before any Hello goes out, so early
                // replies are caught; unicast probes also leave from this socket.
                udpRecvServer = new UdpClient(ESCVPnetPort);

                Task<int> receiveTask = Task.Run(
                    () =>
                    {
                        return asyncFunc(udpRecvServer, param.CancelTokenSearch);
                    }
                );

                Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Send Search Command.");

                ESCVPnetCommand command = new ESCVPnetCommand();
                command.MakeCommandHello();
                byte[] sendCmd = command.ConvertToBinary();

                // サーチ送信(UDPブロードキャスト)
                if (searchData.Kind == SearchKind.Broadcast)
                {
                    // Each adapter gets its own client bound to its IPv4 address on port 3629, so
                    // the broadcast leaves on every interface; a failure on one adapter is ignored
                    // and the rest are still tried.
                    foreach (var adapter in MonitorEngine.Engine.NetworkAdapter.GetAdapterList())
                    {
                        if (adapter.IpV4 == null) { continue; }
                        Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Broadcast.Send[{0}].", adapter.IpV4.IpAddr.ToString());
                        try
                        {
                            using (UdpClient udpClient = new UdpClient(new IPEndPoint(adapter.IpV4.IpAddr, ESCVPnetPort)))
                            {
                            udpClient.EnableBroadcast = true;
                            udpClient.Connect(new IPEndPoint(IPAddress.Broadcast, ESCVPnetPort));
                            udpClient.Send(sendCmd, sendCmd.Length);
                            udpClient.Close();                            
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // サーチ送信(UDPユニキャスト)
                else if (searchData.Kind == SearchKind.Unicast)
                {
                    Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Unicast.Send Search(Start).");

                    // IPアドレスレンジ指定している場合は順次送信
                    foreach (var item in searchData.IPAddrRange)
                    {
                        int rangeStart = Tools.IPAddressToInt32(item.RangeStart);
                        int rangeEnd = Tools.IPAddressToInt32(item.RangeEnd);
                        int count = rangeEnd - rangeStart + 1;

                        for (int i = 0; i < count; i++)
                        {
                            // Checked before every address; the exception leaves through the outer
                            // catch and skips the wait for the receive loop.
                            if (param.CancelTokenSearch.IsCancellationRequested) { throw new OperationCanceledException(); }

                            int ip = rangeStart + i;
                            // .0(ネットワークアドレス)と.255(ブロードキャストアドレス)は省いておく。
                            if ((ip & 0x000000ff) != 0x000000ff
                                && (ip & 0x000000ff) != 0x00000000)
                            {
                                IPAddress ipAddr = Tools.Int32ToIPAddress(ip);
                                IPEndPoint ipEndPoint = new IPEndPoint(ipAddr, ESCVPnetPort);

                                udpRecvServer.Send(sendCmd, sendCmd.Length, ipEndPoint);
                                // Paces the probes at 10 ms each, so 254 hosts cost about 2.5 s of
                                // sleeping.
                                Thread.Sleep(TimeoutSearchReceive);
                            }
                        }
                    }

                    // アドレス指定している場合は、そのアドレスを送信する
                    foreach (var ip in searchData.IPAddrList)
                    {
                        if (param.CancelTokenSearch.IsCancellationRequested) { throw new OperationCanceledException(); }

                        IPAddress ipAddr;
                        // Entries that do not parse as an IP address are skipped without notice;
                        // parsed ones get the same .0 and .255 filter as the ranges.
                        if (IPAddress.TryParse(ip, out ipAddr))
                        {
                            int targetIp = Tools.IPAddressToInt32(ipAddr);
                            // .0(ネットワークアドレス)と.255(ブロードキャストアドレス)は省いておく。
                            if ((targetIp & 0x000000ff) != 0x000000ff
                                && (targetIp & 0x000000ff) != 0x00000000)
                            {
                                IPEndPoint ipEndPoint = new IPEndPoint(ipAddr, ESCVPnetPort);

                                udpRecvServer.Send(sendCmd, sendCmd.Length, ipEndPoint);
                                Thread.Sleep(TimeoutSearchReceive);
                            }
                        }
                    }
                    // Reached only when every datagram went out without cancellation; from here
                    // the next receive timeout ends the loop.
                    isUnicastSendEnd = true;
                    Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Unicast.Send Search(End).");
                }

                // The wait below returns when the receive loop returns, or throws
                // OperationCanceledException if CancelTokenSearch is cancelled first.
                Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Wait Search.UdpServer.");

                // 監視用Taskの完了を待つ
                receiveTask.Wait(param.CancelTokenSearch.Token);
            }
            catch (OperationCanceledException)
            {
                Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- OperationCanceledException");
            }
            catch (Exception ex)
            {
                Tools.DebugLog(TAGNAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Exception : " + ex.ToString() );
            }
            finally
            {
                // Runs on every exit path, so port 3629 is closed before Search returns.
                if (udpRecvServer != null)
                {
                    udpRecvServer.Close();
                    udpRecvServer = null;
                }
                if (param.CancelTokenSearch != null)
                {
                    param.CancelTokenSearch.Dispose();
                    param.CancelTokenSearch = null;
                }
            }

            // Always 0, because retSearch is never changed; found projectors are reported only
            // through NotifySearchResultFound.
            return retSearch;
        }
    }
}
