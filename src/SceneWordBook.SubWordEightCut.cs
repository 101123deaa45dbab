/*
 * Runs the eight-cut word activity as one coroutine. It loads the image and voice bundles, sets up
 * the word book screen, and builds letter and spacing options from the sub-word data. Each time
 * the player presses play, it steps through eight cuts: it shows, hides and tints letters, shows a
 * translation and plays voice at the chosen speech speed. It then raises the repeat count, saves
 * the score and star count, and plays praise ments. Menu and button handlers end the main loop by
 * changing this.status, and teardown then clears handlers, fades out, hides panels, unloads and
 * reports the final status through onResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics {

	public sealed partial class SceneWordBook : SceneBase {

		/* 8등분 */
		private System.Collections.IEnumerator Sequence_SubWordEightCut(DataMgr.SubWord_EightCutViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, System.Action<SceneBase.Status> onResult) {
			Debug.Log("SceneWordBook.Sequence_SubWordEightCut.0  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());
			// Counts the asynchronous steps still pending. Each increment is paired with a
			// completion callback that decrements it, and the coroutine yields each frame until it
			// is back to zero, so every show, hide, ment or save finishes before the next step
			// starts.
			int dirCount = 0;
			this.status = SceneBase.Status.RUN;
			// The load callback sets status to FINISH_GO_TO_NEXT on success or FINISH_ERROR on
			// failure, and that value alone picks the branch below.
			yield return base.StartCoroutine(parameter.Load(SceneBase._imageAB, SceneBase._voiceAB, delegate (bool _isSuccess)
			{
				this.status = (_isSuccess ? SceneBase.Status.FINISH_GO_TO_NEXT : SceneBase.Status.FINISH_ERROR);
			}));
			// On a failed load, FINISH_ERROR goes straight to onResult, and nothing is shown,
			// wired or unloaded.
			if (this.status != SceneBase.Status.FINISH_GO_TO_NEXT)
			{
				if (onResult != null)
				{
					onResult(this.status);
				}
			}
			else
			{
				// Reset to RUN because the main loop runs only while status is RUN. Leaving
				// FINISH_GO_TO_NEXT from the load would skip the activity and go straight to
				// teardown.
				this.status = SceneBase.Status.RUN;
				// The shared menus and message box start hidden. Only the background, top menu,
				// progress and play button of the word book are shown before the eight-cut panel.
				App.Inst.uiCommonMgr.menuMain.Hide(null);
				App.Inst.uiCommonMgr.menuAbout.Hide(null);
				App.Inst.uiCommonMgr.menuVolume.Hide(null);
				App.Inst.uiCommonMgr.menuMessage.Hide(null);
				App.Inst.uiCommonMgr.menuMessageDetail.Hide(null);
				App.Inst.uiCommonMgr.messageBox.Hide(null);
				this.uiMgr.bg.Show(null);
				this.uiMgr.msgBox.Hide(null);
				this.uiMgr.zalreRio.Hide(null);
				this.uiMgr.topMenu.Show(null);
				this.uiMgr.progress.Show(null);
				this.uiMgr.playSound.Show(null);
				this.uiMgr.recordSound.Hide(null);
				this.uiMgr.next.Hide(null);
				dirCount++;
				this.uiMgr.eightCut.Show(delegate
				{
					dirCount--;
				});
				while (dirCount != 0)
				{
					yield return null;
				}
				this.uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
				this.uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true, null);
				this.uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
				// The UI selection and the _speechSpeed field are reset together. The field scales
				// both voice playback and the per-cut wait timer.
				this.uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
				this._speechSpeed = 1.0f;
				this.uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
				// Progress stars start from the stored repeat count, so earlier repeats of this
				// word are shown on entry.
				this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
				this.uiMgr.playSound.playSoundBtn.isOn = false;
				this.uiMgr.recordSound.recordSoundBtn.isOn = false;
				List<SubWordResData.EightCutWordInfo> eightCutWordUnits = parameter.subWordRes.GetEightCutWordUnits();
				List<UIWordBookEightCut.ILetterOption> letterOptions = new List<UIWordBookEightCut.ILetterOption>();
				foreach (SubWordResData.EightCutWordInfo eightCutWordInfo in eightCutWordUnits)
				{
					// A unit with id 0 is a spacing entry whose word text is parsed with
					// float.Parse as a space size; non-numeric text makes float.Parse throw. Any
					// other id becomes a letter keyed by that id, which FindLetter looks up later.
					if (eightCutWordInfo.id == 0)
					{
						letterOptions.Add(new UIWordBookEightCut.SpaceParamter(float.Parse(eightCutWordInfo.word)));
					}
					else
					{
						letterOptions.Add(new UIWordBookEightCut.LetterParamter(eightCutWordInfo.id, eightCutWordInfo.word));
					}
				}
				// Letters are created once for the whole activity. They start shown with effect
				// "0", the same state they return to after each play-through.
				this.uiMgr.eightCut.CreateLetters(1.5f, letterOptions.ToArray());
				foreach (UIWordBookEightCutLetter letter in this.uiMgr.eightCut.GetLetters())
				{
					letter.Show();
					letter.SetEffect("0");
				}
				// Input handlers are attached only after the fader has finished hiding.
				dirCount++;
				App.Inst.uiCommonMgr.fader.Hide(delegate
				{
					dirCount--;
				});
				while (dirCount != 0)
				{
					yield return null;
				}
				// Each main-menu choice plays a click sound and opens one sub-panel or the message
				// box. LOG_OUT and QUIT tag the message box with an id that the message box
				// handler checks when YES is pressed.
				App.Inst.uiCommonMgr.menuMain.onClick = delegate (UIMenuMain.Click _click)
				{
					AudioController.Play("acti_click");
					switch (_click)
					{
						case UIMenuMain.Click.ABOUT:
							App.Inst.uiCommonMgr.menuAbout.Show(delegate
							{
							});
							return;
						case UIMenuMain.Click.VOLUME:
							App.Inst.uiCommonMgr.menuVolume.Show(delegate
							{
							});
							return;
						case UIMenuMain.Click.MESSAGE:
							App.Inst.uiCommonMgr.menuMessage.Show(delegate
							{
							});
							return;
						case UIMenuMain.Click.LOG_OUT:
							AudioController.Play("haksubeul");
							App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
							App.Inst.uiCommonMgr.messageBox.Show(delegate
							{
							});
							return;
						case UIMenuMain.Click.QUIT:
							App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
							App.Inst.uiCommonMgr.messageBox.Show(delegate
							{
							});
							return;
						case UIMenuMain.Click.CLOSE:
							App.Inst.uiCommonMgr.menuMain.Hide(delegate
							{
							});
							return;
						default:
							return;
					}
				};
				// The CLOSE handlers in the sub-panels also hide the main menu, so closing from a
				// nested panel dismisses the whole menu stack, while BACK hides only the current
				// panel.
				App.Inst.uiCommonMgr.menuAbout.onClick = delegate (UIMenuAbout.Click _click)
				{
					AudioController.Play("acti_click");
					switch (_click)
					{
						case UIMenuAbout.Click.BACK:
							App.Inst.uiCommonMgr.menuAbout.Hide(delegate
							{
							});
							return;
						case UIMenuAbout.Click.CLOSE:
							App.Inst.uiCommonMgr.menuMain.Hide(delegate
							{
							});
							App.Inst.uiCommonMgr.menuAbout.Hide(delegate
							{
							});
							return;
						default:
							return;
					}
				};
				App.Inst.uiCommonMgr.menuVolume.onClick = delegate (UIMenuVolume.Click _click)
				{
					AudioController.Play("acti_click");
					switch (_click)
					{
						case UIMenuVolume.Click.BACK:
							App.Inst.uiCommonMgr.menuVolume.Hide(delegate
							{
							});
							return;
						case UIMenuVolume.Click.CLOSE:
							App.Inst.uiCommonMgr.menuMain.Hide(delegate
							{
							});
							App.Inst.uiCommonMgr.menuVolume.Hide(delegate
							{
							});
							return;
						default:
							return;
					}
				};
				// Volume changes get an empty handler here, so this sequence takes no action on
				// them.
				App.Inst.uiCommonMgr.menuVolume.onVolume = delegate (float _volume)
				{
				};
				App.Inst.uiCommonMgr.menuMessage.onClick = delegate (UIMenuMessage.Click _click, UIMenuMessageItem _item)
				{
					AudioController.Play("acti_click");
					switch (_click)
					{
						case UIMenuMessage.Click.BACK:
							App.Inst.uiCommonMgr.menuMessage.Hide(delegate
							{
							});
							return;
						case UIMenuMessage.Click.CLOSE:
							App.Inst.uiCommonMgr.menuMain.Hide(delegate
							{
							});
							App.Inst.uiCommonMgr.menuMessage.Hide(delegate
							{
							});
							return;
						case UIMenuMessage.Click.DETAIL:
							App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
							App.Inst.uiCommonMgr.menuMessageDetail.Show(delegate
							{
							});
							return;
						default:
							return;
					}
				};
				App.Inst.uiCommonMgr.menuMessageDetail.onClick = delegate (UIMenuMessageDetail.Click _click)
				{
					AudioController.Play("acti_click");
					switch (_click)
					{
						case UIMenuMessageDetail.Click.BACK:
							App.Inst.uiCommonMgr.menuMessageDetail.Hide(delegate
							{
							});
							return;
						case UIMenuMessageDetail.Click.CLOSE:
							App.Inst.uiCommonMgr.menuMain.Hide(delegate
							{
							});
							App.Inst.uiCommonMgr.menuMessage.Hide(delegate
							{
							});
							App.Inst.uiCommonMgr.menuMessageDetail.Hide(delegate
							{
							});
							return;
						default:
							return;
					}
				};
				// On YES with id "LOG_OUT", status becomes FINISH_GO_TO_TITLE only after the
				// message box finishes hiding, and that ends the main loop. On "QUIT" the app
				// quits. On any other id, or a null or empty one, the menu and box are simply
				// closed.
				App.Inst.uiCommonMgr.messageBox.onClick = delegate (UIMessageBox.Click _msgClick, string _id)
				{
					AudioController.Play("acti_click");
					switch (_msgClick)
					{
						case UIMessageBox.Click.YES:
							if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
							{
								App.Inst.uiCommonMgr.menuMain.Hide(delegate
								{
								});
								App.Inst.uiCommonMgr.messageBox.Hide(delegate
								{
									this.status = SceneBase.Status.FINISH_GO_TO_TITLE;
								});
								return;
							}
							if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
							{
								App.Inst.Quit();
								return;
							}
							App.Inst.uiCommonMgr.menuMain.Hide(delegate
							{
							});
							App.Inst.uiCommonMgr.messageBox.Hide(delegate
							{
							});
							return;
						case UIMessageBox.Click.NO:
							App.Inst.uiCommonMgr.messageBox.Hide(delegate
							{
							});
							return;
						default:
							return;
					}
				};
				// EXIT, CURRICULUM and MENU are ignored while recordSoundBtn is on. Speed choices
				// change only _speechSpeed, which takes effect at the next voice clip and wait,
				// even mid play-through.
				this.uiMgr.topMenu.onClick = delegate (UIWordBookTopMenu.Click _click)
				{
					AudioController.Play("acti_click");
					switch (_click)
					{
						case UIWordBookTopMenu.Click.EXIT:
							if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
							{
								this.status = SceneBase.Status.FINISH_GO_TO_LOBBY;
								return;
							}
							return;
						case UIWordBookTopMenu.Click.CURRICULUM:
							if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
							{
								this.status = SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM;
								return;
							}
							return;
						case UIWordBookTopMenu.Click.MENU:
							if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
							{
								App.Inst.uiCommonMgr.menuMain.Show(delegate
								{
								});
								return;
							}
							return;
						case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
							this._speechSpeed = 0.8f;
							return;
						case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0:
							this._speechSpeed = 1f;
							return;
						case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2:
							this._speechSpeed = 1.2f;
							return;
						default:
							return;
					}
				};
				// Only TICK produces a sound; START and STOP are accepted and do nothing.
				this.uiMgr.topMenu.onSpeechSpeedTimer = delegate (UIWordBookTopMenu.SpeechSpeedTimerStatus _speechSpeedTimerStatus)
				{
					switch (_speechSpeedTimerStatus)
					{
						case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
						case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
							break;
						case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
							AudioController.Play("time_tictoc");
							break;
						default:
							return;
					}
				};
				// The play handler stays null except while the loop is waiting for a play press,
				// so presses at other times are ignored.
				this.uiMgr.playSound.onClick = null;
				this.uiMgr.recordSound.onClick = null;
				// NEXT is the normal way out after the third repeat; in this sequence the next
				// button is shown only in the case 3 branch below.
				this.uiMgr.next.onClick = delegate (UIWordBookNext.Click _click)
				{
					AudioController.Play("acti_click");
					if (_click == UIWordBookNext.Click.NEXT)
					{
						this.uiMgr.next.nextBtn.isOn = true;
						this.status = SceneBase.Status.FINISH_GO_TO_NEXT;
					}
				};
				// The entry ments are started without waiting, so the loop below begins while they
				// play.
				this.PlayMents(this.GetMents(parameter, parameter.subWordRes.ecv_enter_list));
				// Repeats until a handler or a failed save changes status. Once the repeat count
				// reaches the maximum, each pass only yields, so the player can leave only through
				// the menus or the next button.
				while (this.status == SceneBase.Status.RUN)
				{
					if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
					{
						this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
						AudioController.Play("acti_click");
						this.uiMgr.playSound.onClick = delegate (UIWordBookPlaySound.Click _click)
						{
							AudioController.Play("next");
							if (_click == UIWordBookPlaySound.Click.PLAY_SOUND)
							{
								this.uiMgr.playSound.playSoundBtn.isOn = true;
							}
						};
						// This wait also breaks when status changes, so leaving from a menu while
						// play is pending does not hang here.
						while (!this.uiMgr.playSound.playSoundBtn.isOn)
						{
							if (this.status != SceneBase.Status.RUN)
							{
								break;
							}
							yield return null;
						}
						this.uiMgr.playSound.onClick = null;
						if (this.status != SceneBase.Status.RUN)
						{
							// continue re-tests the loop condition, which now fails, and so leads
							// straight to teardown.
							continue;
						}
						// The start ments must finish before the letters are hidden and the cuts
						// begin. The 0.5 second pause gives an empty screen between them.
						dirCount++;
						this.PlayMents(this.GetMents(parameter, parameter.subWordRes.ecv_play_start_list), delegate
						{
							dirCount--;
						});
						while (dirCount != 0)
						{
							yield return null;
						}
						foreach (UIWordBookEightCutLetter letter in this.uiMgr.eightCut.GetLetters())
						{
							letter.Hide();
						}
						yield return new WaitForSeconds(0.5f);
						this.uiMgr.topMenu.PlaySpeechSpeedTimer();
						// Speed selection is locked and the speed timer runs for the eight cuts;
						// both are restored right after the last cut.
						this.uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
						int ecIndex = 0;
						// Cut indices run 0 to 7; each index selects that cut's words, audio,
						// translation and effects from subWordRes.
						while (ecIndex < 8)
						{
							List<SubWordResData.EightCutWordInfo> eightCutWords = parameter.subWordRes.GetEightCutWords(ecIndex);
							string eightCutAudio = parameter.subWordRes.GetEightCutAudio(ecIndex);
							AudioClip audioClip = parameter.FindAudioClip(eightCutAudio);
							string eightCutTranslation = parameter.subWordRes.GetEightCutTranslation(ecIndex);
							List<string> eightCutEffects = parameter.subWordRes.GetEightCutEffects(ecIndex);
							string[] logParts = new string[6];
							logParts[0] = "SceneWordBook.Sequence_SubWordEightCut.3    eightcut_audio: ";
							logParts[1] = parameter.subWordRes.eightcut_audio?.ToString();
							logParts[2] = "  ecAudio: ";
							logParts[3] = eightCutAudio;
							logParts[4] = "  ecAudioClip: ";
							logParts[5] = audioClip?.ToString();
							Debug.Log(string.Concat(logParts));
							// Starts as a copy of every letter; letters named in this cut are
							// removed, and the rest are hidden. For example, with letter ids 1 to
							// 4 and a cut listing 2 and 3, letters 2 and 3 are shown with their
							// effects and 1 and 4 are hidden. eightCutEffects is read with the
							// same index j, so it needs at least as many entries as eightCutWords.
							// Ids with no letter are skipped.
							List<UIWordBookEightCutLetter> remainLetters = new List<UIWordBookEightCutLetter>(this.uiMgr.eightCut.GetLetters());
							for (int j = 0; j < eightCutWords.Count; j++)
							{
								SubWordResData.EightCutWordInfo eightCutWordInfo = eightCutWords[j];
								string effect = eightCutEffects[j];
								UIWordBookEightCutLetter letter = this.uiMgr.eightCut.FindLetter(eightCutWordInfo.id);
								if (letter != null)
								{
									remainLetters.Remove(letter);
									if (!letter.IsShow())
									{
										letter.Show();
									}
									letter.SetEffect(effect);
								}
							}
							foreach (UIWordBookEightCutLetter letter in remainLetters)
							{
								if (letter.IsShow())
								{
									letter.Hide();
								}
							}
							remainLetters.Clear();
							// A non-empty translation is set and shown only if none is already
							// showing, and it is hidden again after the wait.
							if (!string.IsNullOrEmpty(eightCutTranslation) && !this.uiMgr.eightCut.translation.IsShow())
							{
								this.uiMgr.eightCut.translation.SetTranslation(eightCutTranslation);
								this.uiMgr.eightCut.translation.Show();
							}
							if (audioClip != null)
							{
								this.audioMgr.PlayVoice(audioClip, this._speechSpeed);
							}
							// The wait lasts until the scaled timer drops below zero and the voice
							// has stopped. The timer drains by deltaTime times speed, so with no
							// clip the minimum is about 0.83 seconds at 1.2 and about 1.25 seconds
							// at 0.8.
							float waitTime = 1f;
							while (waitTime >= 0f || this.audioMgr.IsPlayVoice())
							{
								waitTime -= Time.deltaTime * this._speechSpeed;
								yield return null;
							}
							if (this.uiMgr.eightCut.translation.IsShow())
							{
								this.uiMgr.eightCut.translation.Hide();
							}
							// Voice is stopped before the next cut so clips never overlap.
							this.audioMgr.StopPlayVoice();
							yield return null;
							ecIndex++;
						}
						this.uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
						this.uiMgr.topMenu.StopSpeechSpeedTimer();
						// After the last cut, every letter is shown again with effect "0",
						// restoring the whole word as it was before play.
						foreach (UIWordBookEightCutLetter letter in this.uiMgr.eightCut.GetLetters())
						{
							if (!letter.IsShow())
							{
								letter.Show();
							}
							letter.SetEffect("0");
						}
						this.uiMgr.playSound.playSoundBtn.isOn = false;
						// The repeat count and the star count are raised in dataMgr before either
						// server save. A failed save below leaves these local values raised and
						// sends the scene to the title.
						scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
						Debug.Log("Sequence_SubWordEightCut.2  scoreKey: " + scoreKey + "  scoreInfo: " + scoreInfo);
						App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);
						this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
						App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);
						dirCount++;
						this.uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, delegate
						{
							dirCount--;
						});
						while (dirCount != 0)
						{
							yield return null;
						}
						Debug.Log("Sequence_SubWordEightCut.3  scoreKey: " + scoreKey);
						bool reqIsSuccess = false;
						dirCount++;
						// SaveData runs first, and SaveStarCount runs only if it succeeds. Failure
						// of either sets FINISH_GO_TO_TITLE, which ends the loop after this pass.
						base.StartCoroutine(this.SaveData(scoreKey, scoreInfo, delegate (bool _isSuccess)
						{
							dirCount--;
							reqIsSuccess = _isSuccess;
						}));
						while (dirCount != 0)
						{
							yield return null;
						}
						if (reqIsSuccess)
						{
							reqIsSuccess = false;
							dirCount++;
							base.StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, delegate (bool _isSuccess)
							{
								dirCount--;
								reqIsSuccess = _isSuccess;
							}));
							while (dirCount != 0)
							{
								yield return null;
							}
							if (!reqIsSuccess)
							{
								this.status = SceneBase.Status.FINISH_GO_TO_TITLE;
							}
							else
							{
								// Praise depends on the new repeat count. On 3, the play button is
								// replaced by the next button and its isOn is cleared so a press
								// can register. Any count other than 1, 2 or 3 plays nothing.
								switch (scoreInfo.GetRepeatCount())
								{
									case 1:
										dirCount++;
										this.PlayMents(this.GetMents(parameter, parameter.subWordRes.ecv_1_star_list), delegate
										{
											dirCount--;
										});
										while (dirCount != 0)
										{
											yield return null;
										}
										break;
									case 2:
										dirCount++;
										this.PlayMents(this.GetMents(parameter, parameter.subWordRes.ecv_2_star_list), delegate
										{
											dirCount--;
										});
										while (dirCount != 0)
										{
											yield return null;
										}
										break;
									case 3:
										this.uiMgr.playSound.Hide();
										dirCount++;
										this.uiMgr.next.Show(delegate
										{
											dirCount--;
										});
										while (dirCount != 0)
										{
											yield return null;
										}
										this.uiMgr.next.nextBtn.isOn = false;
										dirCount++;
										this.PlayMents(this.GetMents(parameter, parameter.subWordRes.ecv_3_star_list), delegate
										{
											dirCount--;
										});
										while (dirCount != 0)
										{
											yield return null;
										}
										break;
								}
							}
						}
						else
						{
							this.status = SceneBase.Status.FINISH_GO_TO_TITLE;
						}
					}
					// Yields once per pass so a loop with nothing to do does not spin within a
					// single frame.
					yield return null;
				}
				// Handlers on the shared common menus are cleared so they stop changing this
				// scene's status after it ends.
				this.StopMents();
				this.uiMgr.next.onClick = null;
				this.uiMgr.recordSound.onClick = null;
				this.uiMgr.playSound.onClick = null;
				this.uiMgr.topMenu.onSpeechSpeedTimer = null;
				this.uiMgr.topMenu.onClick = null;
				App.Inst.uiCommonMgr.messageBox.onClick = null;
				App.Inst.uiCommonMgr.menuMessageDetail.onClick = null;
				App.Inst.uiCommonMgr.menuMessage.onClick = null;
				App.Inst.uiCommonMgr.menuVolume.onVolume = null;
				App.Inst.uiCommonMgr.menuVolume.onClick = null;
				App.Inst.uiCommonMgr.menuAbout.onClick = null;
				App.Inst.uiCommonMgr.menuMain.onClick = null;
				// The fader covers the screen before the letters are deleted and the panels
				// hidden, so the teardown is not visible.
				dirCount++;
				App.Inst.uiCommonMgr.fader.Show(delegate
				{
					dirCount--;
				});
				while (dirCount != 0)
				{
					yield return null;
				}
				this.uiMgr.eightCut.DeleteLetters();
				this.uiMgr.eightCut.Hide();
				this.uiMgr.next.Hide();
				this.uiMgr.recordSound.Hide();
				this.uiMgr.playSound.Hide();
				this.uiMgr.progress.Hide();
				this.uiMgr.topMenu.Hide();
				this.uiMgr.msgBox.Hide();
				this.uiMgr.bg.Hide();
				App.Inst.uiCommonMgr.messageBox.Hide();
				App.Inst.uiCommonMgr.menuMessageDetail.Hide();
				App.Inst.uiCommonMgr.menuMessage.Hide();
				App.Inst.uiCommonMgr.menuVolume.Hide();
				App.Inst.uiCommonMgr.menuAbout.Hide();
				App.Inst.uiCommonMgr.menuMain.Hide();
				// Assets are unloaded only after every panel using them is hidden. onResult then
				// receives whichever status ended the loop.
				parameter.Unload();
				if (onResult != null)
				{
					onResult(this.status);
				}
			}
			yield break;
		}
	}
}
