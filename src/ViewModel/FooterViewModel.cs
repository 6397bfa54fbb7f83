/*
 * Fills the footer's left and right ad banners on load and handles clicks on them. A banner with a
 * search term sends it as a filter event and records the click for analytics. Otherwise its link
 * is opened, but only if it is an absolute http or https URL.
 */
using Client.Control.Interface;
using Client.Entity;
using Client.Remote.Interface;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Client.ViewModel
{
	public class FooterViewModel : ViewModelBase
	{
		private readonly IAdBannerService _adBannerService;
		private readonly IAppEventDispatcher _appEventDispatcher;
		private readonly IAnalyticsDispatcher _analyticsDispatcher;

		private AdBanner _rightAdBanner;
		public AdBanner RightAdBanner
		{
			get => _rightAdBanner;
			set => Set(ref _rightAdBanner, value);
		}

		private AdBanner _leftAdBanner;
		public AdBanner LeftAdBanner
		{
			get => _leftAdBanner;
			set => Set(ref _leftAdBanner, value);
		}

		public FooterViewModel(IAdBannerService adBannerService, IAppEventDispatcher appEventDispatcher, IAnalyticsDispatcher analyticsDispatcher)
		{
			_adBannerService = adBannerService;
			_appEventDispatcher = appEventDispatcher;
			_analyticsDispatcher = analyticsDispatcher;
		}

		public async Task Loaded()
		{
			// Each banner has its own try, so a failure on the left one still lets the right one
			// load; a failed banner keeps its previous value.
			try
			{
				LeftAdBanner = await _adBannerService.GetBanner("LauncherLeft");
			}
			catch { }

			try
			{
				RightAdBanner = await _adBannerService.GetBanner("LauncherRight");
			}
			catch { }
		}

		public async Task BannerClicked(AdBanner banner)
		{
			if (banner == null)
				return;

			if (banner.SearchTerm != null)
			{
				_appEventDispatcher.Dispatch("set-filter-term-banner", banner.SearchTerm);
				await _analyticsDispatcher.BannerClick(banner);
			}
			else
			{
				// Relative links and other schemes such as file: are ignored without feedback, and
				// this branch records no analytics.
				if (Uri.TryCreate(banner.LinkUrl, UriKind.Absolute, out Uri linkUri) &&
					(linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
				{
					Process.Start(linkUri.AbsoluteUri);
				}
			}
		}
	}
}
