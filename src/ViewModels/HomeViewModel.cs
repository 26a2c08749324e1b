/*
 * A view model for the home screen that supplies the list of image names shown in the feature
 * carousel and the current alert info. On construction it shows images cached in preferences as
 * JSON, or a built-in default image when the cache is empty. Load refreshes images from the API,
 * rewrites the cache, then fetches alert info. The two fetches run one after the other, and a
 * failure in one does not stop the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MELRATOR.Models;
using MELRATOR.Services;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MELRATOR.ViewModels
{
	public class HomeViewModel : BaseViewModel
	{
		ObservableCollection<string> _images;

		private const string CACHED_IMAGES_KEY = "com.melrator.cachedImages";

        static readonly IList<string> DEFAULT_IMAGES = new List<string>
        {
			"melrator_featured_photo"
        };

		public HomeViewModel() : this(null) { }

		public HomeViewModel(IWebApi api) : base(api)
		{
			// The cache is read synchronously here, so the view has images before Load runs; an
			// empty cache, stored as "[]", falls back to DEFAULT_IMAGES.
			var cachedImages = GetCachedImageResponseFromApi();
			if (cachedImages.Count > 0)
            {
				Images = new ObservableCollection<string>(cachedImages);
			}
            else
            {
				Images = new ObservableCollection<string>(DEFAULT_IMAGES);
			}
		}

		public ObservableCollection<string> Images
		{
			get => _images;
			set => SetProperty(ref _images, value);
		}

		public AlertInfo[] AlertInfo { get; set; }

		public async Task<bool> Load()
		{
			var success = true;
			try
			{
				IsBusy = true;

				var images = await api.GetImagesAsync();
				// An empty API result leaves the current images and the cache untouched, so the
				// last good list stays on screen.
				if (images.Count > 0)
                {
					Images = new ObservableCollection<string>(images);
					CacheImageResponseFromAPI(images);
				}

			}
			catch (Exception e)
			{
				System.Console.Error.WriteLine("Failed to get images from API: " + e.StackTrace);
				success = false;
			}

			// This second block runs even if the image fetch failed; IsLoaded is set only when the
			// alert call succeeds, and IsBusy is cleared in its finally, after both calls.
			try
            {
				AlertInfo = await api.GetAlertInfoAsync();
				IsLoaded = true;
			}
            catch (Exception e)
            {
				System.Console.Error.WriteLine("Failed to get alert info from API: " + e.Message);
				success = false;
			}
            finally
            {
				IsBusy = false;
			}

			return success;
		}

		void CacheImageResponseFromAPI(IList<string> images)
        {
			if (images.Count > 0)
            {
				var serializedImages = JsonConvert.SerializeObject(images);
				// On an Unknown platform nothing is written to preferences, and the read below
				// likewise returns "[]" there.
				if (DeviceInfo.Platform != DevicePlatform.Unknown)
                {
					Preferences.Set(CACHED_IMAGES_KEY, serializedImages);
				}
			}
        }

		IList<string> GetCachedImageResponseFromApi()
        {
			string serializedImages = "";
			if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
				serializedImages = "[]";
			}
            else
            {
				serializedImages = Preferences.Get(CACHED_IMAGES_KEY, "[]");
			}
			return JsonConvert.DeserializeObject<List<string>>(serializedImages);
        }
	}
}
