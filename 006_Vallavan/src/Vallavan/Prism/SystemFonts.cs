/*
 * Checks whether a system font is installed and, on the first run, tells the user about it without
 * blocking the caller. FirstCheckDownloadUninstalledAsync starts a background job that calls
 * DownloadUninstalledAsync, which consults IsInstalled and DownloadToDesktopAsync. When that job
 * reports a missing font, the readme text is opened in a temporary file and a persisted settings
 * flag is set so the check is not repeated. Failures inside the job go to HandleCheckError, which
 * follows the same open-and-flag path. The SimulateFirstCheck switch forces the first-run branch
 * even after the flag has been saved.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Prism
{
	[RequireQualifiedAccess]
	public static partial class SystemFonts
	{
		public static bool SimulateFirstCheck => SystemFonts.simulateFirstCheck;
		public static bool SimulateNotInstalled => SystemFonts.simulateNotInstalled;
		/// <summary>
		/// Built once by InitSegoeFluentIcons when the class is first used, then shared by every
		/// caller.
		/// </summary>
		public static SystemFont SegoeFluentIcons { get; } = SystemFonts.InitSegoeFluentIcons();
		public static FSharpAsync<FontDownloadResult> DownloadToDesktopAsync(SystemFont font, ILogger logger)
		{
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<FontDownloadResult>>.FromConverter(_ =>
			{
				// The result cell starts at NotAllowed and nothing reassigns it before
				// computation2 reads it, so this async completes with NotAllowed after the empty
				// first step.
				FSharpRef<FontDownloadResult> result = new FSharpRef<FontDownloadResult>(FontDownloadResult.NotAllowed);
				FSharpAsync<Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				FSharpAsync<FontDownloadResult> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<FontDownloadResult>>.FromConverter(__ =>
				{
					FontDownloadResult value = result.contents;
					return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<FontDownloadResult>, AsyncReturn>.FromConverter(ctxt => AsyncActivation<FontDownloadResult>.Success(ctxt, value)));
				}));
				FSharpFunc<Unit, FSharpAsync<FontDownloadResult>> part2 = FSharpFunc<Unit, FSharpAsync<FontDownloadResult>>.FromConverter(unitVar0 => computation2);
				return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<FontDownloadResult>, AsyncReturn>.FromConverter(ctxt => AsyncPrimitives.Bind(ctxt, computation1, part2)));
			}));
		}
		public static FSharpAsync<bool> DownloadUninstalledAsync(SystemFont font, ILogger logger)
		{
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<bool>>.FromConverter(_ =>
			{
				if (IsInstalled(font))
				{
					// Font already installed: completes with false without starting a download.
					return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<bool>, AsyncReturn>.FromConverter(ctxt => AsyncActivation<bool>.Success(ctxt, false)));
				}

				FSharpAsync<FontDownloadResult> computation = SystemFonts.DownloadToDesktopAsync(font, logger);
				// The download outcome in _arg1 is not inspected, so any completed attempt yields
				// true, meaning the font was missing when checked; a NotAllowed result still gives
				// true.
				FSharpFunc<FontDownloadResult, FSharpAsync<bool>> binder = FSharpFunc<FontDownloadResult, FSharpAsync<bool>>.FromConverter(_arg1 =>
					AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<bool>, AsyncReturn>.FromConverter(ctxt => AsyncActivation<bool>.Success(ctxt, true))));
				return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<bool>, AsyncReturn>.FromConverter(ctxt => AsyncPrimitives.Bind(ctxt, computation, binder)));
			}));
		}
		public static FSharpAsync<Unit> FirstCheckDownloadUninstalledAsync(SystemFont font, ILogger logger)
		{
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
			{
				// Takes the first-run path when simulation is on or the saved flag is still false;
				// otherwise only a warning is logged.
				if (SimulateFirstCheck || !PrismSettings.Instance.IsSegoeFluentFontCheckPerformed)
				{
					FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(__ =>
					{
						string readme = SystemFonts.ReadmeText(font);
						FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(___ =>
						{
							FSharpAsync<bool> computation3 = SystemFonts.DownloadUninstalledAsync(font, logger);
							FSharpFunc<bool, FSharpAsync<Unit>> binder2 = FSharpFunc<bool, FSharpAsync<Unit>>.FromConverter(result =>
							{
								if (result)
								{
									FSharpAsync<Unit> computation4 = Vallavan.Basis.Shell.OpenTemporaryTextFileAsync(readme);
									FSharpFunc<Unit, FSharpAsync<Unit>> binder3 = FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg4 =>
									{
										// Set only after the readme has been opened, and saved at
										// once so later startups skip the first-run branch.
										PrismSettings.Instance.IsSegoeFluentFontCheckPerformed = true;
										PrismSettings.Instance.Save();
										return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
									});
									return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<Unit>, AsyncReturn>.FromConverter(ctxt =>
										AsyncPrimitives.Bind(ctxt, computation4, binder3)));
								}

								return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
							});
							return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<Unit>, AsyncReturn>.FromConverter(ctxt =>
								AsyncPrimitives.Bind(ctxt, computation3, binder2)));
						}));
						// Any exception from the download or readme step is routed to
						// HandleCheckError, which always supplies a replacement computation, so
						// the error is not rethrown out of the background job.
						return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<Unit>, AsyncReturn>.FromConverter(ctxt => AsyncPrimitives.TryWith(ctxt, computation2, FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>.FromConverter(x => FSharpOption<FSharpAsync<Unit>>.Some(SystemFonts.HandleCheckError(logger, font, readme, x))))));
					}));
					// Starts the job in the background with no cancellation token; the outer
					// computation finishes right away, so callers never wait for the download or
					// the readme.
					FSharpAsync.Start(computation, null);
					return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}

				// This branch does not call IsInstalled; it logs the font's name and both download
				// locations.
				logger.Warning("{Font} is not installed on system, please download and install from {Location} or from {Location2}", font.Name, font.Location, font.AlternativeLocation);
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}));
		}

		internal static FSharpAsync<Unit> HandleCheckError(ILogger logger, SystemFont font, string readme, Exception ex)
		{
			logger.Error(ex, "Error checking for system font installation.");
			// If the font turns out to be installed despite the error, the flag is left unchanged
			// and the readme is not shown, so the first-run check runs again next time.
			if (IsInstalled(font))
			{
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}

			// Same open-then-flag sequence as the success path, so a failed check still shows the
			// readme once and marks the check as performed.
			FSharpAsync<Unit> computation = Vallavan.Basis.Shell.OpenTemporaryTextFileAsync(readme);
			FSharpFunc<Unit, FSharpAsync<Unit>> binder = FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg2 =>
			{
				PrismSettings.Instance.IsSegoeFluentFontCheckPerformed = true;
				PrismSettings.Instance.Save();
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			});
			return AsyncPrimitives.MakeAsync(FSharpFunc<AsyncActivation<Unit>, AsyncReturn>.FromConverter(ctxt => AsyncPrimitives.Bind(ctxt, computation, binder)));
		}
	}
}
