/*
 * Drives a segmented scan progress display for WPF binding. It holds a list of progress bar
 * segments and the index of the active one, and raises property-change notifications so bound
 * views recompute percent, text, colour and button visibility. Start restarts the first segment's
 * estimator, Next finishes the current segment and starts the following one, Finish ends the
 * current segment together with the optional single estimator, and Reset zeroes every segment. The
 * pause/resume and stop commands disable both buttons, act on the estimators, then raise
 * PauseResumeChanged or StopRequested for outside handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AntivirusLibrary;
using GUI.Controls;
using GUI.Model;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel;

public class ProgressViewModel : ParentViewModel
{
    /// <summary>
    /// Optional segment whose progress replaces the current segment's in Percent when that segment
    /// allows overview percentage; Start, the pause/resume command and Finish drive it alongside
    /// the segments, but Reset leaves it alone.
    /// </summary>
    public ScannerProgressBarSegment? _singleEstimator;

    /// <summary>
    /// Returns a Task so the pause/resume command can await the handlers before it re-enables the
    /// buttons.
    /// </summary>
    public delegate Task PauseResumeDelegate(bool isNowPaused);

    public event PauseResumeDelegate? PauseResumeChanged;

    public delegate void StopDelegate();

    public event StopDelegate? StopRequested;

    private ScanSupportedActionButtons _scanSupportedActions;
    public ScanSupportedActionButtons ScanSupportedActions
    {
        get => _scanSupportedActions;
        set
        {
            // The guard stops repeat assignments from re-raising the four dependent notifications
            // below, which cover the button visibility properties derived from this value.
            if (_scanSupportedActions == value) return;
            _scanSupportedActions = value;
            OnPropertyChanged(nameof(ScanSupportedActions));
            OnPropertyChanged(nameof(ShowPauseResumeButton));
            OnPropertyChanged(nameof(ShowStopButton));
            OnPropertyChanged("ProgressTranUnavailableDescription");
        }
    }
    
    private bool _isAnimating;
    public bool IsAnimating
    {
        get => _isAnimating;
        set
        {
            if (_isAnimating == value) return;
            _isAnimating = value;
            OnPropertyChanged(nameof(IsAnimating));
        }
    }

    public ProgressCircleColour ProgressCircleColour
    {
        get
        {
            // MaxBy compares the integer value of each ActiveColour and returns the first segment
            // with the highest value; the fallback to the current item applies only when the list
            // is empty. Red, Orange and Green map across directly, and any other colour shows as
            // Blue.
            ScannerProgressBarSegment singleActiveItem =
                OverallProgressBarSegments.MaxBy(p => (int)p.ActiveColour) ?? OverallProgressBarCurrentItem;

            return singleActiveItem.ActiveColour switch
            {
                ScannersOverallColour.Red => ProgressCircleColour.Red,
                ScannersOverallColour.Orange => ProgressCircleColour.Orange,
                ScannersOverallColour.Green => ProgressCircleColour.Green,
                _ => ProgressCircleColour.Blue
            };
        }
    }

    public double Percent
    {
        get
        {
            // Example: segments A (can be used), B (cannot), C (can) with the current index on B.
            // B fails this test, so the loop starts at C and returns C's progress. With the index
            // on A, the single estimator's progress is returned if one exists, otherwise A's.
            if (this.OverallProgressBarCurrentItem.CanUseProgressAsOverviewPercentage)
            {
                if (_singleEstimator != null)
                    return _singleEstimator.ScanProgress;

                return this.OverallProgressBarCurrentItem.ScanProgress;
            }
            // Searches only the segments after the current one, up to and including the last.
            // If nothing qualifies, the fallback below reports 0.
            for (int i = this.OverallProgressBarCurrentIndex + 1; i < this.OverallProgressBarSegments.Count; i++)
            {
                if(this.OverallProgressBarSegments[i].CanUseProgressAsOverviewPercentage)
                    return this.OverallProgressBarSegments[i].ScanProgress;
            }

            Log.Error(LogCat, $"BUG: Should always have at least one overall progress item that can indicate progress percentage!");
            return 0;
        }
    }

    /// <summary>
    /// The custom format "0" rounds to a whole number with no decimals before the percent sign is
    /// appended.
    /// </summary>
    public virtual string ProgressText => $"{Percent:0}%";

    private ITranslatable? _titleText;
    public ITranslatable? TitleText
    {
        get => _titleText;
        set
        {
            if (Equals(_titleText, value)) return;
            _titleText = value;
            OnPropertyChanged(nameof(TitleText));
        }
    }
    
    private ITranslatable? _messageText;
    public ITranslatable? MessageText
    {
        get => _messageText;
        set
        {
            if (Equals(_messageText, value)) return;
            _messageText = value;
            OnPropertyChanged(nameof(MessageText));
        }
    }
    
    private string? _rawValue;
    public string? RawValue
    {
        get => _rawValue;
        set
        {
            // Ordinal comparison means only an actual character change raises a notification.
            if (string.Equals(_rawValue, value, StringComparison.Ordinal)) return;
            _rawValue = value;
            OnPropertyChanged(nameof(RawValue));
        }
    }

    private bool _hasExtraMarginOnSegmentProgressBar;
    public bool HasExtraMarginOnSegmentProgressBar
    {
        get => this._hasExtraMarginOnSegmentProgressBar;
        set
        {
            if (this._hasExtraMarginOnSegmentProgressBar == value) return;
            this._hasExtraMarginOnSegmentProgressBar = value;
            OnPropertyChanged(nameof(HasExtraMarginOnSegmentProgressBar));
        }
    }

    private List<ScannerProgressBarSegment> _overallProgressBarSegments;
    public List<ScannerProgressBarSegment> OverallProgressBarSegments
    {
        get => _overallProgressBarSegments;
        set
        {
            // Equals is reference equality for a List, so changing the items of the same list
            // raises nothing; only assigning a different list refreshes the current item, Percent
            // and ProgressText.
            if (Equals(_overallProgressBarSegments, value)) return;
            _overallProgressBarSegments = value;
            OnPropertyChanged(nameof(OverallProgressBarSegments));
            OnPropertyChanged(nameof(OverallProgressBarCurrentItem));
            OnPropertyChanged(nameof(Percent));
            OnPropertyChanged(nameof(ProgressText));
            OnPropertyChanged("ProgressTranUnavailableDescription");
        }
    }

    private int _overallProgressBarCurrentIndex;
    public int OverallProgressBarCurrentIndex
    {
        get => _overallProgressBarCurrentIndex;
        set
        {
            // The value must stay within 0 to Count - 1, because OverallProgressBarCurrentItem
            // indexes the list directly with it.
            if (_overallProgressBarCurrentIndex == value) return;
            _overallProgressBarCurrentIndex = value;
            OnPropertyChanged(nameof(OverallProgressBarCurrentItem));
            OnPropertyChanged(nameof(Percent));
            OnPropertyChanged(nameof(ProgressText));
            OnPropertyChanged(nameof(OverallProgressBarSegments));
            OnPropertyChanged("ShowProgressTranPill");
        }
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when the index falls outside the list, including when the
    /// list is empty.
    /// </summary>
    public ScannerProgressBarSegment OverallProgressBarCurrentItem => OverallProgressBarSegments[OverallProgressBarCurrentIndex];

    public string PauseResumeIcon => IsPaused ? "PlayCircle" : "PauseCircle";
    public string StopActionIcon => "StopCircle";

    public ICommand PauseResumeCommand { get; }
    public ICommand StopButtonCommand { get; }

    private bool _isPaused;
    public bool IsPaused
    {
        get => _isPaused;
        set
        {
            if (_isPaused == value) return;
            _isPaused = value;
            OnPropertyChanged(nameof(IsPaused));
            OnPropertyChanged(nameof(PauseResumeIcon));
        }
    }
    
    private bool _isStopEnabled;
    public bool IsStopEnabled
    {
        get => _isStopEnabled;
        set
        {
            if (_isStopEnabled == value) return;
            _isStopEnabled = value;
            // Raised because AnyPlaybackControlsUpdating reads this flag.
            OnPropertyChanged(nameof(AnyPlaybackControlsUpdating));
            OnPropertyChanged(nameof(IsStopEnabled));
        }
    }
    
    private bool _isPauseResumeEnabled;
    public bool IsPauseResumeEnabled
    {
        get => _isPauseResumeEnabled;
        set
        {
            if (_isPauseResumeEnabled == value) return;
            _isPauseResumeEnabled = value;
            OnPropertyChanged(nameof(AnyPlaybackControlsUpdating));
            OnPropertyChanged(nameof(IsPauseResumeEnabled));
        }
    }
    
    private bool _isKeyboardNav;
    public bool IsKeyboardNav
    {
        get => _isKeyboardNav;
        set
        {
            if (_isKeyboardNav == value) return;
            _isKeyboardNav = value;
            OnPropertyChanged(nameof(IsKeyboardNav));
        }
    }

    private bool _focusTrackPause;
    public bool FocusTrackPause
    {
        get => this._focusTrackPause;
        set
        {
            if (this._focusTrackPause == value) return;
            this._focusTrackPause = value;
            OnPropertyChanged(nameof(FocusTrackPause));
        }
    }
    
    /// <summary>
    /// &amp;&amp; binds tighter than ||. Example: with PauseResumeOnly and pause disabled the
    /// result is true, but with stop disabled it stays false because the stop button is hidden.
    /// </summary>
    public bool AnyPlaybackControlsUpdating => ShowPauseResumeButton && !IsPauseResumeEnabled || ShowStopButton && !IsStopEnabled;

    public bool ShowPauseResumeButton => ScanSupportedActions is ScanSupportedActionButtons.StopPauseResume
        or ScanSupportedActionButtons.PauseResumeOnly;

    public bool ShowStopButton => ScanSupportedActions is ScanSupportedActionButtons.StopOnly
        or ScanSupportedActionButtons.StopPauseResume;

    private ITranslatable? _nextText;
    public ITranslatable? NextText
    {
        get => _nextText;
        set
        {
            if (Equals(_nextText, value)) return;
            _nextText = value;
            OnPropertyChanged(nameof(NextText));
        }
    }

    private bool _isNextTextClickable;
    public bool IsNextTextClickable
    {
        get => _isNextTextClickable;
        set
        {
            if (_isNextTextClickable == value) return;
            _isNextTextClickable = value;
            OnPropertyChanged(nameof(IsNextTextClickable));
        }
    }

    private ICommand? _nextTextCommand;
    public ICommand? NextTextCommand
    {
        get => _nextTextCommand;
        set
        {
            if (Equals(_nextTextCommand, value)) return;
            _nextTextCommand = value;
            OnPropertyChanged(nameof(NextTextCommand));
        }
    }

    private bool _showNextText;
    public bool ShowNextText
    {
        get => _showNextText;
        set
        {
            if (_showNextText == value) return;
            _showNextText = value;
            OnPropertyChanged(nameof(ShowNextText));
        }
    }

    public const int START_END_DELAY_MS = 1500;

    public ProgressViewModel(List<ScannerProgressBarSegment> overallProgressBarSegments,
        ScanSupportedActionButtons stopPauseResumeAction = ScanSupportedActionButtons.PauseResumeOnly, bool showNextText = true,
        bool isNextTextClickable = false, ICommand? nextTextCommand = null, ScannerProgressBarSegment? singleEstimator = null)
    {
        OverallProgressBarSegments = overallProgressBarSegments;
        ScanSupportedActions = stopPauseResumeAction;
        ShowNextText = showNextText;
        IsNextTextClickable = isNextTextClickable;
        NextTextCommand = nextTextCommand;
        // Assigned to the field directly, so no notification is raised for it.
        _singleEstimator = singleEstimator;
        
        if (_singleEstimator != null)
        {
            // Both names are raised because ProgressText is formatted from Percent.
            _singleEstimator.ScanProgressChanged += delegate
            {
                OnPropertyChanged(nameof(Percent), nameof(ProgressText));
            };
        }

        // Handlers are attached only to the segments passed here and are never detached, so a list
        // assigned later gets no subscriptions.
        foreach (ScannerProgressBarSegment segment in overallProgressBarSegments)
        {
            segment.ScanProgressChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(Percent), nameof(ProgressText));
            };

            segment.ActiveColourChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(ProgressCircleColour));
            };
        }
         
        PauseResumeCommand = new RelayCommand(async obj =>
        {
            // IsPaused is flipped first, so the branch below acts on the new state, and
            // IsAnimating follows its inverse.
            IsPaused = !IsPaused;
            IsAnimating = !IsPaused;

            if (IsPaused)
            {
                ((ProgressEstimator?)OverallProgressBarCurrentItem.Estimator)?.Pause();
                // Only the current segment's estimator is paused; Next pauses the newly started
                // estimator when IsPaused is still set.
                _singleEstimator?.Estimator?.Pause();
            }
            else
            {
                ((ProgressEstimator?)OverallProgressBarCurrentItem.Estimator)?.Resume();
                _singleEstimator?.Estimator?.Resume();
            }
            
            // Both buttons stay disabled while the handlers run, so a second click cannot overlap
            // the first.
            IsStopEnabled = false;
            IsPauseResumeEnabled = false;

            try
            {
                await OnPauseResumeChanged(IsPaused);
            }
            finally
            {
                // The finally block re-enables both buttons even when a handler throws.
                IsStopEnabled = true;
                IsPauseResumeEnabled = true;
                FocusTrackPause = InputTracker.LastInputWasKeyboard;
            }
        });

        StopButtonCommand = new RelayCommand(obj =>
        {
            // Nothing here, in Reset or in Start turns the buttons back on; only the pause/resume
            // command's finally block sets them to true.
            IsStopEnabled = false;
            IsPauseResumeEnabled = false;
            
            StopRequested?.Invoke();
        });
    }

    public void InvalidateLocale()
    {
        // Forces bindings to re-read the three translatable texts without assigning new values.
        OnPropertyChanged(nameof(TitleText), nameof(MessageText), nameof(NextText));
    }

    public ProgressEstimatorSegment[] CreateUniformEstimatorSegments(int stepCount, long uniformExpectedStepMs)
    {
        // Example: stepCount 3 with 2000 gives three segments that each expect 2000 ms. A
        // stepCount of 0 gives an empty array, and a negative count makes the allocation throw
        // OverflowException.
        ProgressEstimatorSegment[] segments = new ProgressEstimatorSegment[stepCount];
        for (int i = 0; i < stepCount; i++)
        {
            segments[i] = new ProgressEstimatorSegment(uniformExpectedStepMs);
        }
        return segments;
    }
    
    public void Start()
    {
        // Finished(false) ends any earlier run without changing the percent, then the percent is
        // zeroed and the estimator started, matching the sequence used for the first segment
        // below.
        if (_singleEstimator?.Estimator != null)
        {
            ((ProgressEstimator)_singleEstimator.Estimator).Finished(false);
            ((ProgressEstimator)_singleEstimator.Estimator).Percent = 0;
            ((ProgressEstimator)_singleEstimator.Estimator).Start();
        }
        
        // The index is reset before the estimator is read, so OverallProgressBarCurrentItem refers
        // to the first segment. Later segments keep their progress; Reset is what zeroes them.
        OverallProgressBarCurrentIndex = 0;
        
        //Reset everything that a Finish may have changed so another scan can catch up
        ScanProgressEstimator? estimator = OverallProgressBarCurrentItem.Estimator;
        if (estimator != null)
        {
            ((ProgressEstimator)estimator).Finished(false);
            ((ProgressEstimator)estimator).Percent = 0;
            ((ProgressEstimator)estimator).Start();
        }

        IsAnimating = true;
    }

    public void Next(bool animateCurrentFinished = true, bool clearCurrentMessage = false)
    {
        // Example: with three segments and the index at 1, i is 2 and the step proceeds. At index
        // 2, i is 3, which exceeds Count - 1, so only the error is logged and nothing changes.
        int i = OverallProgressBarCurrentIndex + 1;
        if (i <= OverallProgressBarSegments.Count - 1)
        {
            // A segment without an estimator is completed from its own ScanProgress, either
            // animated through the callback or set straight to 1.
            if (OverallProgressBarCurrentItem.Estimator == null)
            {
                if (animateCurrentFinished)
                {
                    ScanProgressEstimator.AnimateFinishPercentage(OverallProgressBarCurrentItem.ScanProgress, 
                        percent =>
                        {
                            OverallProgressBarCurrentItem.ScanProgress = percent;
                        });
                }
                else
                {
                    OverallProgressBarCurrentItem.ScanProgress = 1;
                }
            }
            else if (animateCurrentFinished)
            {
                OverallProgressBarCurrentItem.Estimator?.FinishedWithAnimation();
            }
            else
            {
                ((ProgressEstimator?)OverallProgressBarCurrentItem.Estimator)?.Finished(true);
            }

            // The old segment is finished before the index moves. The new segment's estimator is
            // then cleared and started, and paused at once if the scan is currently paused.
            OverallProgressBarCurrentIndex = i;

            ((ProgressEstimator?)OverallProgressBarCurrentItem.Estimator)?.Finished(false);
            ((ProgressEstimator?)OverallProgressBarCurrentItem.Estimator)?.Start();

            if (IsPaused)
            {
                OverallProgressBarCurrentItem?.Estimator?.Pause();
            }

            if (clearCurrentMessage)
            {
                // Both updates go through the application dispatcher. When neither the flag nor
                // the new segment's message applies, the previous message stays on screen.
                Application.Current.Dispatcher.SafeInvoke(() => MessageText = null);
            }
            else if (OverallProgressBarCurrentItem?.MessageText != null)
            {
                Application.Current.Dispatcher.SafeInvoke(() => MessageText = OverallProgressBarCurrentItem.MessageText);
            }
        }
        else
        {
            Log.Error(LogCat, $"Tried progress to the next area, but next index {i} was out of range for our overall progress. This shouldn't happen!");
        }
    }

    public void Finish(bool animateCurrentFinished = true, bool updatePercentValue = true)
    {
        // Uses the same three branches as Next, but when there is no estimator and no animation
        // the progress is set to 1 only if updatePercentValue is true. The current index is not
        // changed.
        if (OverallProgressBarCurrentItem.Estimator == null)
        {
            if (animateCurrentFinished)
            {
                ScanProgressEstimator.AnimateFinishPercentage(OverallProgressBarCurrentItem.ScanProgress, 
                    percent =>
                    {
                        OverallProgressBarCurrentItem.ScanProgress = percent;
                    });
            }
            else if (updatePercentValue)
            {
                OverallProgressBarCurrentItem.ScanProgress = 1;
            }
        }
        else if (animateCurrentFinished)
        {
            OverallProgressBarCurrentItem.Estimator?.FinishedWithAnimation();
        }
        else
        {
            ((ProgressEstimator?)OverallProgressBarCurrentItem.Estimator)?.Finished(updatePercentValue);
        }

        IsAnimating = false;

        // The single estimator is finished in the same mode as the segment, animated or not.
        if(animateCurrentFinished)
            _singleEstimator?.Estimator?.FinishedWithAnimation();
        else
            _singleEstimator?.Estimator?.Finished(updatePercentValue);
    }
    
    /// <summary>
    /// Resets all progress bar segments to 0 so we can view progress again
    /// </summary>
    public void Reset(bool clearMessageText = false)
    {
        // The explicit notification at the end is still needed: if the index is already 0, the
        // index setter returns early and raises nothing. Each estimator is finished without
        // updating its percent, since progress is zeroed directly.
        OverallProgressBarCurrentIndex = 0;
        
        foreach (ScannerProgressBarSegment item in OverallProgressBarSegments)
        {
            item.ScanProgress = 0;
            item.ActiveColour = item.OriginalActiveColour;
            ((ProgressEstimator?)item.Estimator)?.Finished(false);
        }
        
        // Leaves the scan unpaused with both playback buttons disabled; message text is cleared
        // only on request.
        RawValue = null;
        IsPaused = false;
        IsPauseResumeEnabled = false;
        IsStopEnabled = false;

        if (clearMessageText)
        {
            MessageText = null;
        }

        OnPropertyChanged(nameof(OverallProgressBarSegments));
    }

    public void InvalidateText()
    {
        // Also refreshes the current item, so bindings re-read its text along with the three
        // translatable texts.
        OnPropertyChanged(nameof(OverallProgressBarCurrentItem), nameof(TitleText), nameof(MessageText), nameof(NextText));
    }

    protected virtual async Task OnPauseResumeChanged(bool isNowPaused)
    {
        PauseResumeDelegate? handler = PauseResumeChanged;
        // FocusTrackPause is set here before the handlers run and set again in the command's
        // finally block after they finish.
        FocusTrackPause = InputTracker.LastInputWasKeyboard;
        
        if (handler != null)
        {
            // Invoking a multicast delegate that returns Task yields only the last subscriber's
            // Task, so only that one is awaited.
            await handler(isNowPaused);
        }
        
        // BeginInvoke only queues the focus change, so this await completes once the work is
        // posted, not once focus has moved.
        await Task.Run(() =>
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                //Making sure our animations don't keep focus, so command bindings continue to work intuitively
                Keyboard.ClearFocus();
                Application.Current.MainWindow.Focus();
            });
        });
    }
}
