/*
 * Fetches artwork over HTTP from fanart.tv and TMDB, converts images between GDI+ (System.Drawing)
 * and WPF (BitmapImage), and provides resize and overlay helpers. The network helpers catch every
 * failure, write to the console and return a fallback: a 1x1 bitmap, an uninitialized BitmapImage,
 * or an ExtraArtObject holding only the fields found before the error. getThumbnailFromTMDB
 * downloads a poster and passes it to GetBitmapFromImage, which PosterDisplayObject also uses for
 * game art. getMpaaImageFile maps rating labels to image files under a folder the caller supplies.
 * Every member is static and no state is shared between calls.
 */
using fanartTV;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace MoviePosterCommon
{
    public class ImageGetter
    {
        /// <summary>
        /// Replaces the image's StreamSource with a one-byte stream that is disposed as soon as the
        /// using block ends. A null image is skipped, and any exception thrown by the assignment is
        /// swallowed, so the call never throws.
        /// </summary>
        public static void DisposeImage(BitmapImage image)
        {
            if (image != null)
            {
               try
               {
                    using (var ms = new MemoryStream(new byte[1]))
                    {
                        image.StreamSource = ms;
                    }
                }
                catch (Exception e)
                {

                }
            }
        }
       
        //Using System.Net library, it is possible to get a bitmap of type Bitmap (or type of your Preference) from internet resource (url).
        public static System.Drawing.Image getBitmapFromUrl(string url)   
        {
            // Starts as a 1x1 bitmap, so a failed download returns this fallback rather than null;
            // callers can only tell the two apart by size.
            System.Drawing.Image image = new System.Drawing.Bitmap(1,1);

            try
            {
                
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url); //Create a request to the given URL
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();          //The response for the above request


                Stream stream = response.GetResponseStream();               //Streaming the result of the response (to get the image as a stream)
                MemoryStream memory = new MemoryStream();                   //Kept open for the image's lifetime, as GDI+ needs
                // The whole response is buffered into memory so the image decodes from the copy
                // and not from the network stream.
                stream.CopyTo(memory);
                image = System.Drawing.Image.FromStream(memory);                      //Create bitmap from stream
                // Closing the network stream and response here leaves the image usable, because
                // FromStream read from the memory copy, which stays open.
                stream.Close();
                response.Close();
              
            }
            catch (Exception e)
            {
                // Unable to get Image
                Console.WriteLine("Error getting image from URL: "+url + " - "+ e.Message);
            }
            return image;
        }

        /// <summary>
        /// Collects fanart.tv artwork URLs for an id containing "tt" and returns them in an
        /// ExtraArtObject. A non-empty apikey overrides APIKeys.fanartTVkey. Any "_suffix" is
        /// stripped before the lookup. A missing background falls back to a TMDB backdrop in the
        /// requested language. Each field takes the first entry of its list. Any exception,
        /// including a null apikey reaching apikey.Length, is logged and whatever was filled so far
        /// is returned. Ids that fail the guard return an empty object.
        /// </summary>
        public static ExtraArtObject getExtraMovieArt(string imdbid, string apikey, string lang)
        {
            ExtraArtObject extra = new ExtraArtObject();
            try
            {
            if ((imdbid != null) && (imdbid.Length > 0) && (imdbid.Contains("tt")))
            {
                string key = APIKeys.fanartTVkey;
                if (apikey.Length > 0)
                    key = apikey;

                Client client = new Client(key);
                // Cuts the id at the first underscore, e.g. "tt123_4" becomes "tt123"; ids without
                // one are used as given.
                string id = (imdbid.Contains('_')) ? imdbid.Substring(0, imdbid.IndexOf('_')) : imdbid;
                // The fanart.tv query always asks for "en"; lang is only passed to the TMDB
                // fallback below.
                fanartTV.MovieData moviedata = client.getMovieData(id, fanartTV.Type.all, fanartTV.Sort.mostPopular, "en", false);
                // Stores the full id, suffix included, back on the returned data.
                moviedata.imdb_id = imdbid;
                if (moviedata.MovieBackground.Count > 0)
                {
                    string urlSource = moviedata.MovieBackground[0].url;
                    // Building the Uri throws on a malformed URL, which jumps to the outer catch
                    // and leaves every later field unset.
                    Uri bgURL = new Uri(urlSource);
                    extra.backgroundImage = urlSource;
                }
                else
                { //look for backgrounds in TMBD
                    // Runs only when fanart.tv has no background, using APIKeys.tmdbkey and the
                    // caller's language.
                    WatTmdb.V3.Tmdb tmdb = new WatTmdb.V3.Tmdb(APIKeys.tmdbkey, lang);
                    WatTmdb.V3.TmdbMovie foundMovie = tmdb.GetMovieByIMDB(id, lang);
                    if (foundMovie.backdrop_path.Length > 0)
                {
                        try
                        {
                            // Joins the configured base URL, the "original" size and the backdrop
                            // path, e.g. base "B/" with "/abc.jpg" gives "B/original/abc.jpg".
                            string backdropURL = tmdb.GetConfiguration().images.base_url + "original" + foundMovie.backdrop_path;
                    Uri bgURL = new Uri(backdropURL);
                    extra.backgroundImage = backdropURL;
                        }
                        catch (Exception e)
                        {
                            // This inner catch covers only the configuration lookup and URL
                            // building, so the banner, logo and disc steps below still run.
                            Console.WriteLine("Something went wrong getting extra art.");
                        }
                    }
                }
                if (moviedata.MovieBanner.Count > 0)
                {
                    string urlSource = moviedata.MovieBanner[0].url;
                    Uri bgURL = new Uri(urlSource);
                    extra.bannerImage = urlSource;
                }
                if (moviedata.movieLogos.Count > 0)
                {
                    string urlSource = moviedata.movieLogos[0].url;
                    Uri bgURL = new Uri(urlSource);
                    extra.logo = urlSource;
                }
                // Falls back to the first HD logo when no regular logo was found or its URL is
                // shorter than 5 characters.
                if ((extra.logo == null) || (extra.logo.Length < 5))
                {
                    if (moviedata.HDMovieLogos.Count > 0)
                    {
                        string urlSource = moviedata.HDMovieLogos[0].url;
                        Uri bgURL = new Uri(urlSource);
                        extra.logo = urlSource;
                    }
                }
                if (moviedata.movieDiscs.Count > 0)
                {
                    string urlSource = moviedata.movieDiscs[0].url;
                    Uri bgURL = new Uri(urlSource);
                    extra.discImage = urlSource;
                }


            }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error getting ExtraArt for " + imdbid + ". " + e.Message);
            }
            // Returns the object with whichever of the four URLs were set; fields never reached
            // stay null.
            return extra;
        }

        /// <summary>
        /// Uppercases the rating and maps known MPAA, ESRB and US TV labels to an image path under
        /// mpaaImageRoot. For example, "usa:r" becomes "USA:R" and maps to mpaa_r.png. Empty, null
        /// or unmatched labels return "", and any exception from Path.Combine is swallowed with the
        /// same result.
        /// </summary>
        public static string getMpaaImageFile(string mpaa, string mpaaImageRoot)
        {
            string returnValue = "";
            try
            {
            if (!string.IsNullOrEmpty(mpaa))
            {
                mpaa = mpaa.ToUpper();
                switch (mpaa)
                {
                    case "US:R":
                    case "USA:R":
                    case "RATED R":
                    case "R":
                        returnValue = System.IO.Path.Combine(mpaaImageRoot, "mpaa_r.png");
                        break;
                    // Only the bare "PG-13" label matches here; prefixed forms such as "US:PG-13"
                    // fall through and return "".
                    case "PG-13":
                        returnValue = System.IO.Path.Combine(mpaaImageRoot, "mpaa_pg13.png");
                        break;
                    case "US:G":
                    case "USA:G":
                    case "RATED G":
                    case "G":
                        returnValue = System.IO.Path.Combine(mpaaImageRoot, "mpaa_g.png");
                        break;
                    case "PG":
                    case "RATED PG":
                        returnValue = System.IO.Path.Combine(mpaaImageRoot, "mpaa_pg.png");
                        break;
                    case "NC-17":
                    case "US:NC-17":
                    case "USA:NC-17":
                    case "RATED NC-17":
                        returnValue = System.IO.Path.Combine(mpaaImageRoot, "mpaa_nc17.png");
                        break;
                    case "NR":
                    case "NOT YET RATED":
                    case "NOT RATED":
                        returnValue = System.IO.Path.Combine(mpaaImageRoot, "mpaa_nr.png");
                        break;
                    // Game ratings share this lookup, so PosterDisplayObject's game constructor
                    // can pass its esrb value straight in.
                    case "E - EVERYONE":
                    case "E":   returnValue = System.IO.Path.Combine(mpaaImageRoot, "esrb-everyone.png");break;
                    case "E10+ - EVERYONE 10+":
                    case "E10+": returnValue = System.IO.Path.Combine(mpaaImageRoot, "esrb-e10.png"); break;
                    case "EC - EARLY CHILDHOOD":
                    case "EC": returnValue = System.IO.Path.Combine(mpaaImageRoot, "esrb-ec.png"); break;
                    case "T - TEEN":
                    case "T": returnValue = System.IO.Path.Combine(mpaaImageRoot, "esrb-teen.png"); break;
                    case "M - MATURE":
                    case "M": returnValue = System.IO.Path.Combine(mpaaImageRoot, "esrb-mature.png"); break;
                    // US TV ratings map to their own files; only these exact uppercase forms
                    // match.
                    case "TV-G": returnValue = System.IO.Path.Combine(mpaaImageRoot, "TV-G_Certificate_US.png"); break;
                    case "TV-MA": returnValue = System.IO.Path.Combine(mpaaImageRoot, "TV-MA_Certificate_US.png"); break;
                    case "TV-PG": returnValue = System.IO.Path.Combine(mpaaImageRoot, "TV-PG_Certificate_US.png"); break;
                    case "TV-Y": returnValue = System.IO.Path.Combine(mpaaImageRoot, "tv-y.png"); break;
                    case "TV-Y7": returnValue = System.IO.Path.Combine(mpaaImageRoot, "tv-y7.png"); break;
                    case "TV-14": returnValue = System.IO.Path.Combine(mpaaImageRoot, "TV-14_Certificate_US.png"); break;
                }
            }
            }
            catch (Exception e)
            { }
            return returnValue;
        }

        /// <summary>
        /// Downloads a poster at "original" size from TMDB and converts it through
        /// GetBitmapFromImage. Each call makes one configuration request and one image request. On
        /// any failure it logs poster_path and returns a BitmapImage that was never initialized.
        /// </summary>
        public static BitmapImage getThumbnailFromTMDB(string poster_path, string lang) 
        {
            BitmapImage tmdbThumbnail = new System.Windows.Media.Imaging.BitmapImage();
            try
            {
                WatTmdb.V3.Tmdb _tmdb = new WatTmdb.V3.Tmdb(APIKeys.tmdbkey,lang);
                string baseURL = _tmdb.GetConfiguration().images.base_url;
                string impath = "original";
                //create TMDB poster path
                using (WebResponse response = WebRequest.Create(baseURL + impath + poster_path).GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                    tmdbThumbnail = GetBitmapFromImage(image);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error getting poster - " + poster_path);
            }

            return tmdbThumbnail;
        }

        /// <summary>
        /// Scales imgPhoto to fit inside Width x Height, keeping its aspect ratio, and centres it
        /// on a black canvas. The smaller of the two scale factors wins. For example, 1000x1500
        /// into 300x300 gives W 0.3 and H 0.2; H is used, destX = (300 - 200) / 2 = 50, and the
        /// image is drawn 200x300 with 50-pixel bars on each side. The offset is rounded by
        /// Convert.ToInt16.
        /// </summary>
        public static System.Drawing.Image FixedSize(System.Drawing.Image imgPhoto, int Width, int Height)
        {
            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;
            int sourceX = 0;
            int sourceY = 0;
            int destX = 0;
            int destY = 0;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)Width / (float)sourceWidth);
            nPercentH = ((float)Height / (float)sourceHeight);
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
                destX = System.Convert.ToInt16((Width - (sourceWidth * nPercent)) / 2);
            }
            else
            {
                nPercent = nPercentW;
                destY = System.Convert.ToInt16((Height - (sourceHeight * nPercent)) / 2);
            }

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            // The canvas is 24-bit RGB with no alpha, so transparent parts of the source come out
            // over black.
            System.Drawing.Bitmap bmPhoto = new System.Drawing.Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bmPhoto.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

            System.Drawing.Graphics grPhoto = System.Drawing.Graphics.FromImage(bmPhoto);
            // The black fill is what shows in the letterbox bars around the scaled image.
            grPhoto.Clear(System.Drawing.Color.Black);
            grPhoto.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            grPhoto.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            grPhoto.DrawImage(imgPhoto,
                new System.Drawing.Rectangle(destX, destY, destWidth, destHeight),
                new System.Drawing.Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                System.Drawing.GraphicsUnit.Pixel);

            // Only the Graphics object is released; the caller owns the returned bitmap, and
            // imgPhoto is left undisposed.
            grPhoto.Dispose();
            return bmPhoto;
        }

        /// <summary>
        /// Returns a new 24-bit copy of imgPhoto with imgOverlay drawn at its native size, its
        /// top-left corner at (xPos, yPos). Any overlay transparency is blended onto the photo, and
        /// the result has no alpha. Parts of the overlay beyond the photo's edges are clipped.
        /// </summary>
        public static System.Drawing.Image addOverlay(System.Drawing.Image imgPhoto, System.Drawing.Image imgOverlay, int xPos, int yPos)
        {
            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;

            System.Drawing.Bitmap bmPhoto = new System.Drawing.Bitmap(imgPhoto.Width, imgPhoto.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bmPhoto.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

            System.Drawing.Bitmap bmOverlay = new System.Drawing.Bitmap(imgOverlay.Width, imgOverlay.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bmOverlay.SetResolution(imgOverlay.HorizontalResolution, imgOverlay.VerticalResolution);

            System.Drawing.Graphics grPhoto = System.Drawing.Graphics.FromImage(bmPhoto);
            grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // Copies the photo 1:1 first so the overlay is drawn on top of it.
            grPhoto.DrawImage(imgPhoto,
                new System.Drawing.Rectangle(0, 0, imgPhoto.Width, imgPhoto.Height),
                new System.Drawing.Rectangle(0, 0, imgPhoto.Width, imgPhoto.Height),
                System.Drawing.GraphicsUnit.Pixel);
            grPhoto.DrawImage(imgOverlay,
                new System.Drawing.Rectangle(xPos, yPos, imgOverlay.Width, imgOverlay.Height),
                new System.Drawing.Rectangle(0, 0, imgOverlay.Width, imgOverlay.Height),
                System.Drawing.GraphicsUnit.Pixel);
            grPhoto.Dispose();
            bmOverlay.Dispose();
            return bmPhoto;
        }

        /// <summary>
        /// Encodes the WPF image as BMP in memory and loads it into GDI+. The final new
        /// Bitmap(bitmap) makes a copy that no longer depends on outStream, which is disposed when
        /// the using block ends.
        /// </summary>
        public static System.Drawing.Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BmpBitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream))
                    return new System.Drawing.Bitmap(bitmap);
            }
        }

        /// <summary>
        /// Converts a GDI+ image to a frozen WPF BitmapImage by saving it as PNG into memory and
        /// decoding it back. On any failure it logs and returns an uninitialized BitmapImage.
        /// </summary>
        public static BitmapImage GetBitmapFromImage(System.Drawing.Image retreievedImage)
        {
            BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
            try
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    retreievedImage.Save(memory, ImageFormat.Png);
                    // Rewinds after the save; otherwise the decoder would start reading at the end
                    // of the stream and find no data.
                    memory.Position = 0;
                    bitmap.BeginInit();
                    bitmap.StreamSource = memory;
                    // OnLoad makes EndInit read all pixels right away, so the image stays valid
                    // after the using block disposes the memory stream.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();
                    // Freezing makes the image read-only and usable from threads other than the
                    // one that created it.
                    bitmap.Freeze();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error in GetBipmapFromImage");
            }
            return bitmap;
        }
    }
}
