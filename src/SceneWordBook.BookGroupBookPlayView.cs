/*
 * Runs the word-book play view. It loads the parameter's assets, fades in the word-book UI with
 * one item per book entry, then wires the menu, message-box, top-menu, next, book-play and
 * play-sound handlers and waits while the shared status field stays RUN. Any handler or the repeat
 * run ends the view by setting a different status. The repeat run plays every item's example audio
 * with a progress bar, adds one to the repeat count and the star count, saves both, and plays a
 * ment chosen by the new count. Teardown stops ments and the run, clears every handler, fades out,
 * hides the UI, unloads and reports the status.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
	public sealed partial class SceneWordBook : SceneBase
	{
		/// <summary>
		/// onResult is called with the status either right after a failed load or after the full
		/// teardown at the end.
		/// </summary>
		IEnumerator Sequence_BookGroupBookPlayView(DataMgr.BookGroup_BookPlayViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, System.Action<Status> onResult)
		{
			Debug.Log("SceneWordBook.Sequence_BookGroupBookPlayView.0  parameter: " + parameter?.ToString() + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());

			MentResData mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

			int dirCount = 0;

			// The repeat run started by play. It is stopped when the view ends, so a run cut short
			// by exit, curriculum or log-out plays, counts and saves no more.
			Coroutine corRepeat = null;

			// The load callback overwrites status: success gives FINISH_GO_TO_NEXT, and failure
			// gives FINISH_GO_TO_TITLE, which is the only case tested next.
			status = Status.RUN;

			// 로딩.
			yield return StartCoroutine(parameter.Load(_imageAB, _voiceAB, _isSuccess =>
			{
				status = _isSuccess ? Status.FINISH_GO_TO_NEXT : Status.FINISH_GO_TO_TITLE;
			}));

			// On a failed load no UI has been shown and nothing is unloaded; the status goes
			// straight to onResult.
			if (status != Status.FINISH_GO_TO_NEXT)
			{
				onResult?.Invoke(status);
				yield break;
			}

			// From here the main wait below runs until any handler or the repeat run sets a status
			// other than RUN.
			status = Status.RUN;

			// The common menus and the message box are hidden, so none of them shows over the view
			// as it fades in.
			App.Inst.uiCommonMgr.menuMain.Hide(); // 메뉴 > 메인
			App.Inst.uiCommonMgr.menuAbout.Hide(); // 메뉴 > 소개
			App.Inst.uiCommonMgr.menuVolume.Hide(); // 메뉴 > 볼륨
			App.Inst.uiCommonMgr.menuMessage.Hide(); // 메뉴 > 메세지
			App.Inst.uiCommonMgr.menuMessageDetail.Hide(); // 메뉴 > 메세지 자세히

			App.Inst.uiCommonMgr.messageBox.Hide(); // 메세지 박스

			// UI > WordBook.
			uiMgr.bg.Show(); // 배경
			uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID); // 연필 메세지 박스
			uiMgr.zalreRio.Show(); // 세종대왕
			uiMgr.topMenu.Show(); // 상단 메뉴
			uiMgr.progress.Show(); // 진행바
			uiMgr.playSound.Show(); // 플레이 사운드
			uiMgr.recordSound.Hide(); // 레코드 사운드
			uiMgr.next.Hide(); // 다음
			uiMgr.bookPlay.Show(); // 단어장 플레이

			// The top menu starts at speed 1.0 and _speechSpeed is set to match. The progress bar
			// shows the saved repeat count, so a saved count of 2 shows two stars.
			uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.bookCCResData.GetBookDisplayName());
			uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true);
			uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
			uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
			_speechSpeed = 1.0f;
			uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
			uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
			uiMgr.playSound.playSoundBtn.isOn = false;
			uiMgr.recordSound.recordSoundBtn.isOn = false;
			isPlayExmplSndOn = false;

			// Items are added in bookRes order; a sentence tap and the repeat run both read these
			// items back.
			foreach (var bookRes in parameter.bookReses)
			{
				uiMgr.bookPlay.AddItem(bookRes);
			}

			// dirCount counts unfinished UI transitions: each start adds one and its callback
			// removes one, so the loop waits until the fader has finished hiding.
			dirCount++;

			App.Inst.uiCommonMgr.fader.Hide(() => dirCount--); // 페이더

			while (dirCount != 0) yield return null;

			// UI > Menu > Main.
			App.Inst.uiCommonMgr.menuMain.onClick = _click =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuMain.Click.ABOUT: App.Inst.uiCommonMgr.menuAbout.Show(() => { }); break;
					case UIMenuMain.Click.VOLUME: App.Inst.uiCommonMgr.menuVolume.Show(() => { }); break;
					case UIMenuMain.Click.MESSAGE: App.Inst.uiCommonMgr.menuMessage.Show(() => { }); break;
					// Log-out and quit only open a confirmation box; the id set here ("LOG_OUT" or
					// "QUIT") is what the message-box handler matches on YES.
					case UIMenuMain.Click.LOG_OUT:
						AudioController.Play("haksubeul");

						App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
						App.Inst.uiCommonMgr.messageBox.Show(() => { });

						break;
					case UIMenuMain.Click.QUIT:
						App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
						App.Inst.uiCommonMgr.messageBox.Show(() => { });

						break;
					case UIMenuMain.Click.CLOSE: App.Inst.uiCommonMgr.menuMain.Hide(); break;
				}
			};

			// UI > Menu > About.
			App.Inst.uiCommonMgr.menuAbout.onClick = _click =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuAbout.Click.BACK: App.Inst.uiCommonMgr.menuAbout.Hide(); break;
					case UIMenuAbout.Click.CLOSE:
						App.Inst.uiCommonMgr.menuMain.Hide();
						App.Inst.uiCommonMgr.menuAbout.Hide();
						break;
				}
			};

			// UI > Menu > Volume.
			App.Inst.uiCommonMgr.menuVolume.onClick = _click =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuVolume.Click.BACK: App.Inst.uiCommonMgr.menuVolume.Hide(); break;
					case UIMenuVolume.Click.CLOSE:
						App.Inst.uiCommonMgr.menuMain.Hide();
						App.Inst.uiCommonMgr.menuVolume.Hide(); break;
				}
			};

			App.Inst.uiCommonMgr.menuVolume.onVolume = _volume => { };

			// UI > Menu > Message.
			App.Inst.uiCommonMgr.menuMessage.onClick = (_click, _item) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuMessage.Click.BACK: App.Inst.uiCommonMgr.menuMessage.Hide(); break;
					case UIMenuMessage.Click.CLOSE:
						App.Inst.uiCommonMgr.menuMain.Hide();
						App.Inst.uiCommonMgr.menuMessage.Hide();
						break;
					case UIMenuMessage.Click.DETAIL:
						App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
						App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
						break;
				}
			};

			// UI > Menu > Message Detail.
			App.Inst.uiCommonMgr.menuMessageDetail.onClick = _click =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuMessageDetail.Click.BACK: App.Inst.uiCommonMgr.menuMessageDetail.Hide(); break;
					case UIMenuMessageDetail.Click.CLOSE:
						App.Inst.uiCommonMgr.menuMain.Hide();
						App.Inst.uiCommonMgr.menuMessage.Hide();
						App.Inst.uiCommonMgr.menuMessageDetail.Hide();
						break;
				}
			};

			// UI > Message Box.
			App.Inst.uiCommonMgr.messageBox.onClick = (_msgClick, _id) =>
			{
				AudioController.Play("acti_click");

				switch (_msgClick)
				{
					case UIMessageBox.Click.YES:
						if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
						{
							App.Inst.uiCommonMgr.menuMain.Hide();
							// The status changes only once the box has finished hiding, and that
							// change ends the main wait with FINISH_GO_TO_TITLE.
							App.Inst.uiCommonMgr.messageBox.Hide(() => status = Status.FINISH_GO_TO_TITLE);
						}
						else if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
						{
							App.Inst.Quit();
						}
						else
						{
							// YES with any other id just closes the main menu and the box.
							App.Inst.uiCommonMgr.menuMain.Hide();
							App.Inst.uiCommonMgr.messageBox.Hide();
						}

						break;
					case UIMessageBox.Click.NO: App.Inst.uiCommonMgr.messageBox.Hide(); break;
				}
			};

			// UI > WordBook > Top Menu.
			uiMgr.topMenu.onClick = _click =>
			{
				AudioController.Play("acti_click");
				Debug.Log("SceneWordBook.Sequence_BookGroupBookPlayView.uiMgr.topMenu.onClick  _click: " + _click.ToString()
					+ "  uiMgr.recordSound.recordSoundBtn.isOn: " + uiMgr.recordSound.recordSoundBtn.isOn.ToString());

				switch (_click)
				{
					// EXIT, CURRICULUM and MENU act only while the record button is off. The speed
					// cases always apply, and PlaySentenceOne and the repeat run read _speechSpeed
					// on every frame.
					case UIWordBookTopMenu.Click.EXIT:
						if (uiMgr.recordSound.recordSoundBtn.isOn == false)
						{
							Debug.Log("SceneWordBook.Sequence_BookGroupBookPlayView.uiMgr.topMenu.onClick  Status.FINISH_GO_TO_LOBBY");

							status = Status.FINISH_GO_TO_LOBBY;
						}

						break;
					case UIWordBookTopMenu.Click.CURRICULUM:
						if (uiMgr.recordSound.recordSoundBtn.isOn == false)
						{
							Debug.Log("SceneWordBook.Sequence_BookGroupBookPlayView.uiMgr.topMenu.onClick  Status.FINISH_GO_TO_LOBBY_CURRICULUM");

							status = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
						}

						break;
					case UIWordBookTopMenu.Click.MENU:
						if (uiMgr.recordSound.recordSoundBtn.isOn == false)
						{
							Debug.Log("SceneWordBook.Sequence_BookGroupBookPlayView.uiMgr.topMenu.onClick  Status.MENU");

							App.Inst.uiCommonMgr.menuMain.Show(() => { });
						}

						break;
					case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8: _speechSpeed = 0.8f; break;
					case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0: _speechSpeed = 1.0f; break;
					case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2: _speechSpeed = 1.2f; break;
				}
			};

			uiMgr.topMenu.onSpeechSpeedTimer = _speechSpeedTimerStatus =>
			{
				switch (_speechSpeedTimerStatus)
				{
					case UIWordBookTopMenu.SpeechSpeedTimerStatus.START: break;
					// The repeat run starts and stops this timer; each TICK plays a tick sound.
					case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK: AudioController.Play("time_tictoc"); break;
					case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP: break;
				}
			};

			uiMgr.playSound.onClick = null;
			// Record sound keeps no handler for the whole view; play sound gets its handler below.
			uiMgr.recordSound.onClick = null;

			// UI > WordBook > Next.
			uiMgr.next.onClick = _click =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIWordBookNext.Click.NEXT:
						// In this view the next button is shown only by a repeat run that brings
						// the count to 3.
						uiMgr.next.nextBtn.isOn = true;
						status = Status.FINISH_GO_TO_NEXT;

						break;
				}
			};

			// UI > WordBook > Book Play.
			uiMgr.bookPlay.onClick = (_click, _letter) =>
			{
				// Every book-play tap is ignored while a sentence or a repeat run is playing.
				if (isPlayExmplSndOn == false)
				{
					AudioController.Play("acti_click");

					switch (_click)
					{
						case UIWordBookBookPlay.Click.PLAY_SENTENCE:
							Debug.Log("SceneWordBook.Sequence_BookGroupBookPlayView.1  _letter: " + _letter);

							// For PLAY_SENTENCE, _letter holds the item index as text, so "2"
							// plays the third item added above; int.Parse throws on non-numeric
							// text.
							var item = uiMgr.bookPlay.GetItemAt(int.Parse(_letter));
							isPlayExmplSndOn = true;

							StartCoroutine(PlaySentenceOne(_audioName => parameter.FindAudioClip(_audioName), item));

							break;
						case UIWordBookBookPlay.Click.PLAY_LETTER:
							print(_letter);

							// For PLAY_LETTER, _letter is the word itself, looked up as "wrd_" +
							// _letter (for example "cat" becomes "wrd_cat"). No popup opens when
							// there is no row, and this case does not set isPlayExmplSndOn.
							LetterResData res = App.Inst.tableMgr.Find<LetterResDataTable>().Find("wrd_" + _letter);

							if (res != null)
							{
								StartCoroutine(VocaPopUp(_audioName => parameter.FindAudioClip(_audioName), res));
							}

							break;
					}
				}
			};

			// UI > WordBook > Playsound.
			uiMgr.playSound.onClick = _click =>
			{
				if (isPlayExmplSndOn == false)
				{
					AudioController.Play("next");
					AudioController.Play("acti_click");

					switch (_click)
					{
						case UIWordBookPlaySound.Click.PLAY_SOUND:
							// Below the maximum, a tap starts a run and locks out further taps. At
							// the maximum it ends the view; with a maximum of 3 and a count of 3,
							// the status becomes FINISH_GO_TO_NEXT.
							if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
							{
								uiMgr.playSound.playSoundBtn.isOn = true;
								isPlayExmplSndOn = true;

								corRepeat = StartCoroutine(PlaySentenceRepeat(_audioName => parameter.FindAudioClip(_audioName), parameter, scoreKey, scoreInfo));
							}
							else
							{
								status = Status.FINISH_GO_TO_NEXT;
							}

							break;
					}
				}
			};

			// 멘트 : C.4 ~ C.17
			PlayMents(GetMents(parameter, mentRes.bg_bpv_enter_list));

			uiMgr.playSound.playSoundBtn.isOn = true;
			uiMgr.playSound.playSoundBtn.isOn = false;

			while (status == Status.RUN) yield return null;

			// 멘트 종료
			StopMents();

			if (corRepeat != null)
			{
				StopCoroutine(corRepeat);
			}

			uiMgr.bookPlay.onClick = null;

			uiMgr.next.onClick = null;

			uiMgr.recordSound.onClick = null;

			uiMgr.playSound.onClick = null;

			uiMgr.topMenu.onSpeechSpeedTimer = null;

			uiMgr.topMenu.onClick = null;

			App.Inst.uiCommonMgr.messageBox.onClick = null;

			App.Inst.uiCommonMgr.menuMessageDetail.onClick = null;

			App.Inst.uiCommonMgr.menuMessage.onClick = null;

			App.Inst.uiCommonMgr.menuVolume.onVolume = null;

			App.Inst.uiCommonMgr.menuVolume.onClick = null;

			App.Inst.uiCommonMgr.menuAbout.onClick = null;

			App.Inst.uiCommonMgr.menuMain.onClick = null;

			dirCount++;

			// The fader must finish showing before the items are cleared and the UI is hidden
			// behind it.
			App.Inst.uiCommonMgr.fader.Show(() => dirCount--);

			// 모든 UI 처리 대기.
			while (dirCount != 0) yield return null;

			uiMgr.bookPlay.ClearItems();
			uiMgr.bookPlay.Hide();
			uiMgr.next.Hide();
			uiMgr.recordSound.Hide();
			uiMgr.playSound.Hide();
			uiMgr.progress.Hide();
			uiMgr.topMenu.Hide();
			uiMgr.zalreRio.Hide();
			uiMgr.msgBox.Hide();
			uiMgr.bg.Hide();

			App.Inst.uiCommonMgr.messageBox.Hide();
			App.Inst.uiCommonMgr.menuMessageDetail.Hide();
			App.Inst.uiCommonMgr.menuMessage.Hide();
			App.Inst.uiCommonMgr.menuVolume.Hide();
			App.Inst.uiCommonMgr.menuAbout.Hide();
			App.Inst.uiCommonMgr.menuMain.Hide();

			// 언로딩.
			parameter.Unload();

			onResult?.Invoke(status);
		}

		/// <summary>
		/// Plays one full repeat pass. It waits for the start ments, plays each item's audio in
		/// list order with its progress bar, then adds one repeat and one star, waits for the star
		/// animation, saves the score and then the stars, and picks a ment by the new count. A
		/// failed save sets FINISH_GO_TO_TITLE, which ends the view.
		/// </summary>
		IEnumerator PlaySentenceRepeat(System.Func<string, AudioClip> findAudioClip, DataMgr.BookGroup_BookPlayViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo)
		{
			var mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

			// 배운 단어는 큰 소리로 읽어보아요.
			int dirCount = 0;

			dirCount++;

			// The end callback stops the ments before releasing the wait, so the run starts only
			// after they finish.
			PlayMents(GetMents(parameter, mentRes.bg_bpv_play_start_list), () =>
			{
				StopMents();
				dirCount--;
			});

			while (dirCount != 0) yield return null;

			// Speed changes are disabled for the run and re-enabled after the last item.
			uiMgr.topMenu.PlaySpeechSpeedTimer();
			uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

			foreach (var item in uiMgr.bookPlay.GetItem())
			{
				var sndClip = parameter.FindAudioClip(item.GetBookResData().GetExampleAudio());

				if (sndClip != null)
				{
					audioMgr.PlayVoice(sndClip, _speechSpeed);

					// A clip shorter than 1 s still gets 1 s of progress. Time advances by
					// deltaTime times speed, so a 3 s clip at 1.2 takes 2.5 s and a 0.5 s clip at
					// 1.0 takes 1 s. The voice is stopped when the bar completes.
					var maxTime = sndClip.length > 1.0f ? sndClip.length : 1.0f;
					var curTime = 0.0f;

					while (curTime <= maxTime)
					{
						var alpha = curTime / maxTime;
						item.SetProgress(alpha);

						curTime += Time.deltaTime * _speechSpeed;

						yield return null;
					}

					audioMgr.StopPlayVoice();
				}
				else
				{
					// An item with no clip still fills its bar over 1 s of speed-scaled time, so
					// the pass keeps its rhythm.
					var maxTime = 1.0f;
					var curTime = 0.0f;

					while (maxTime >= curTime)
					{
						var alpha = curTime / maxTime;
						item.SetProgress(alpha);

						curTime += Time.deltaTime * _speechSpeed;

						yield return null;
					}
				}

				// Each item, with or without audio, is followed by a 0.5 s pause.
				yield return new WaitForSeconds(0.5f);
			}

			uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
			uiMgr.topMenu.StopSpeechSpeedTimer();

			uiMgr.playSound.playSoundBtn.isOn = false;
			// Taps are unlocked before the saves, so a sentence tap can play during the save waits
			// and the count ments.
			isPlayExmplSndOn = false;

			// The repeat count and star count change only after every item has played, and the
			// score info is stored locally before the server save.
			scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);

			App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

			uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

			App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);

			dirCount++;

			// The false argument and callback let the wait cover the star-count animation.
			uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () => dirCount--);

			while (dirCount != 0) yield return null;

			var reqIsSuccess = false;

			dirCount++;

			// SaveStarCount runs only after SaveData succeeds. Either failure ends the view with
			// FINISH_GO_TO_TITLE.
			StartCoroutine(SaveData(scoreKey, scoreInfo, _isSuccess =>
			{
				dirCount--;
				reqIsSuccess = _isSuccess;
			}));

			while (dirCount != 0) yield return null;

			// Bars are reset only after the save wait, so they stay full while saving.
			foreach (var item in uiMgr.bookPlay.GetItem())
			{
				item.SetProgress(0.0f);
			}

			if (reqIsSuccess)
			{
				reqIsSuccess = false;

				dirCount++;

				StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, _isSuccess =>
				{
					dirCount--;
					reqIsSuccess = _isSuccess;
				}));

				while (dirCount != 0) yield return null;

				if (reqIsSuccess)
				{
					// 멘트 : C.10 ~ C.12
					switch (scoreInfo.GetRepeatCount())
					{
						case 1:
							dirCount++;

							PlayMents(GetMents(parameter, mentRes.bg_bpv_1_star_list), () => dirCount--);

							while (dirCount != 0) yield return null;

							break;
						case 2:
							dirCount++;

							PlayMents(GetMents(parameter, mentRes.bg_bpv_2_star_list), () => dirCount--);

							while (dirCount != 0) yield return null;

							break;
						case 3:
							uiMgr.playSound.Hide();

							dirCount++;

							uiMgr.next.Show(() => dirCount--);

							while (dirCount != 0) yield return null;

							uiMgr.next.nextBtn.isOn = false;

							dirCount++;

							PlayMents(GetMents(parameter, mentRes.bg_bpv_3_star_list), () => dirCount--);

							while (dirCount != 0) yield return null;

							break;
					}
				}
				else
				{
					status = Status.FINISH_GO_TO_TITLE;
				}
			}
			else
			{
				status = Status.FINISH_GO_TO_TITLE;
			}

			Debug.Log("SceneWordBook.PlaySentenceRepeat.end  status: " + status.ToString());
		}

		/// <summary>
		/// Plays one item's example audio with the same progress timing as the repeat run, using
		/// findAudioClip for the lookup. At the end it resets the bar, the play button and
		/// isPlayExmplSndOn, so taps work again.
		/// </summary>
		IEnumerator PlaySentenceOne(System.Func<string, AudioClip> findAudioClip, UIWordBookBookPlayItem item)
		{
			var sndClip = findAudioClip(item.GetBookResData().GetExampleAudio());

			item.playBtn.isOn = true;

			if (sndClip != null)
			{
				audioMgr.PlayVoice(sndClip, _speechSpeed);

				// As in the repeat run, progress advances by speed per second. A 2 s clip at 0.8
				// takes 2.5 s, as long as its voice plays.
				var maxTime = sndClip.length > 1.0f ? sndClip.length : 1.0f;
				var curTime = 0.0f;

				while (curTime <= maxTime)
				{
					var alpha = curTime / maxTime;
					item.SetProgress(alpha);

					curTime += Time.deltaTime * _speechSpeed;

					yield return null;
				}

				audioMgr.StopPlayVoice();
			}
			else
			{
				var maxTime = 1.0f;
				var curTime = 0.0f;

				while (maxTime >= curTime)
				{
					var alpha = curTime / maxTime;
					item.SetProgress(alpha);

					curTime += Time.deltaTime * _speechSpeed;

					yield return null;
				}
			}

			// Unlike the repeat run, the bar is cleared right away once the sentence ends.
			item.SetProgress(0.0f);

			item.playBtn.isOn = false;
			isPlayExmplSndOn = false;

			yield return null;
		}
	}
}
