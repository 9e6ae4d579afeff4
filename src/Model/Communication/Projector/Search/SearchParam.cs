/*
 * Carries the inputs and outputs of a projector search. SearchParam holds the list of SearchData
 * entries to search, a cancel flag and an optional cancellation token, and raises
 * SearchResultEvent with a SearchResult for each found projector or status change. SearchResult
 * pairs the status with the originating SearchParam and, for Found, a SearchResultData whose
 * protocol decides which typed view is non-null.
 */
using System.Collections.Generic;
using System.Threading;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;

namespace GaldaLix.Model.Communication.Projector.Search
{
    public class SearchParam
    {
        public delegate void SearchResultDelegate(SearchResult result);

        // 検索結果保存用のリスト
        public List<SearchData> SearchList = new List<SearchData>();

        // 検索結果イベント通知用
        public event SearchResultDelegate SearchResultEvent = (result) => { };

        // 検索キャンセル用
        public CancellationTokenSource CancelTokenSearch = null;
        /// <summary>
        /// Set by SearchCancel and by the finalizer; it is set even when no CancelTokenSearch has
        /// been assigned.
        /// </summary>
        public bool IsRequestCancel = false;

        // デコンストラクタ
        ~SearchParam()
        {
            IsRequestCancel = true;
            if (CancelTokenSearch != null)
            {
                CancelTokenSearch.Dispose();
                CancelTokenSearch = null;
            }
        }

        public void NotifySearchResult(SearchResult.SearchStatus result)
        {
            // No null check is needed: the event is initialised with an empty handler, so invoking
            // it works even with no subscribers.
            SearchResultEvent(new SearchResult(this, result));
        }

        public void NotifySearchResultFound(SearchResultData info)
        {
            SearchResultEvent(new SearchResult(this, SearchResult.SearchStatus.Found, info));
        }

        public void SearchCancel()
        {
            IsRequestCancel = true;
            // The token is null until a caller assigns one, so only the flag is set in that case.
            if (CancelTokenSearch != null)
            {
                CancelTokenSearch.Cancel();
            }
        }
    }

    public class SearchData
    {
        // 自動 or 登録プロジェクタ
        public SearchKind Kind;
        // 通信プロトコル
        public ProjectorProtocol Protocol;
        // 自動：IPアドレスレンジ
        public List<IPAddressRange> IPAddrRange;
        // 登録プロジェクタ：登録プロジェクタ情報
        public List<string> IPAddrList;

        public SearchData()
        {
            IPAddrRange = new List<IPAddressRange>();
            IPAddrList = new List<string>();
            // The lists already exist here, so Reset only clears them and sets Kind and Protocol
            // to Null; its null checks matter if a caller later sets the public list fields to
            // null.
            Reset();
        }

        public void Reset()
        {
            Kind = SearchKind.Null;
            Protocol = ProjectorProtocol.Null;
            if (IPAddrRange != null) { IPAddrRange.Clear(); }
            if (IPAddrList != null) { IPAddrList.Clear(); }
        }
    }

    public class SearchResult
    {
        public enum SearchStatus
        {
            Null = 0,
            Found = 1,
            End   = 2,
        };

        public SearchStatus Status;
        public SearchParam SearchParam;
        public SearchResultData ResultData;

        public SearchResultDataESCVPnet ResultDataESCVPnet
        {
            get
            {
                // Returns null when there is no result data or its protocol is not ESCVPnet;
                // otherwise casts to the ESCVPnet result type.
                if (ResultData == null || ResultData.Protocol != ProjectorProtocol.ESCVPnet) { return null; }
                return (SearchResultDataESCVPnet)ResultData;
            }
        }
        public SearchResultDataPJLink ResultDataPJLink
        {
            get
            {
                // Same rule as the ESCVPnet view, keyed on ProjectorProtocol.PJLink.
                if (ResultData == null || ResultData.Protocol != ProjectorProtocol.PJLink) { return null; }
                return (SearchResultDataPJLink)ResultData;
            }
        }

        // コンストラクタ
        public SearchResult(SearchParam param, SearchStatus status)
        {
            // Used for statuses with no projector data, such as those raised through
            // NotifySearchResult; ResultData stays null, so both typed views return null.
            SearchParam = param;
            Status = status;
            ResultData = null;
        }
        public SearchResult(SearchParam param, SearchStatus status, SearchResultData info)
        {
            SearchParam = param;
            Status = status;
            ResultData = info;
        }
    }


    public class SearchResultData
    {
        public ProjectorProtocol Protocol;
        public string IpAddress;
        public int Port;

        public SearchResultData(ProjectorProtocol protocol, string address, int port)
        {
            Protocol = protocol;
            IpAddress = address;
            Port = port;
        }
    }
}
