/*
 * Runs one eight-cut word lesson as a coroutine, from loading its resources to reporting how it
 * ended. It loads through parameter.Load, sets up the scene UI and fades in, then installs
 * callbacks on the common menus and the word-book UI, most of which only change the shared local
 * status. While status stays RUN, each round waits for the play button and steps through eight
 * stages that show, hide and restyle letters while a voice clip plays. It then raises the repeat
 * and star counts, saves both, and plays a ment chosen by the new count. Once status changes, it
 * clears the handlers, fades out, hides everything, unloads and passes the final status to
 * onResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;

namespace Phonics
{
	public sealed partial class SceneWordBook : SceneBase
	{


		/// <summary>
		/// onResult is invoked on both exits shown here, the early load failure and the normal end
		/// after cleanup, each time with the final status value.
		/// </summary>
		IEnumerator Sequence_MainWordEightCut(DataMgr.MainWord_EightCutViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, Action<Status> onResult)
		{
			Debug.Log("SceneWordBook.Sequence_MainWordEightCut.0  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());
			// Counts pending UI transitions: each async call adds one before it starts, its
			// completion callback subtracts one, and the following while loop yields frames until
			// the count is back at zero.
			int dirCount = 0;
			// Captured by every handler lambda below, so a click anywhere can end the main loop by
			// moving status away from RUN.
			SceneBase.Status status = Status.RUN;

			// 본문 로딩
			yield return StartCoroutine(
				parameter.Load(_imageAB, _voiceAB, (bool _isSuccess) =>
				{
					// Briefly reuses status to carry the load result, with FINISH_GO_TO_NEXT
					// standing for success.
					status = _isSuccess ? SceneBase.Status.FINISH_GO_TO_NEXT : SceneBase.Status.FINISH_ERROR;
				}
				));

			// 로딩에 실패했을 경우 바로 종료
			if (status != SceneBase.Status.FINISH_GO_TO_NEXT)
			{
				// On failure nothing has been shown yet, so the status goes straight back and the
				// unload at the end is not reached.
				onResult?.Invoke(status);
				yield break;
			}

			// Must be reset here, or the main loop would never run and the lesson would end at
			// once, reporting FINISH_GO_TO_NEXT.
			status = Status.RUN;

			// show
			{
				// Closes every common popup so that none of them stays open over this scene.
				App.Inst.uiCommonMgr.menuMain.Hide();
				App.Inst.uiCommonMgr.menuAbout.Hide();
				App.Inst.uiCommonMgr.menuVolume.Hide();
				App.Inst.uiCommonMgr.menuMessage.Hide();
				App.Inst.uiCommonMgr.menuMessageDetail.Hide();
				App.Inst.uiCommonMgr.messageBox.Hide();

				uiMgr.bg.Show();
				uiMgr.msgBox.Hide();
				uiMgr.zalreRio.Hide();
				uiMgr.topMenu.Show();
				uiMgr.progress.Show();
				uiMgr.playSound.Show();
				uiMgr.recordSound.Hide();
				uiMgr.next.Hide();


				// Waits for the eight-cut panel's show transition to finish before filling it.
				dirCount++; uiMgr.eightCut.Show(() => { --dirCount; });
				while (dirCount != 0) { yield return null; }
			}

			// 하단바, 단원정보, 진행도 표시
			uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
			uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true);
			uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
			uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
			// The field is read when voices play and is changed by the top-menu speed buttons, so
			// it is reset to match the 1.0 speed type set just above.
			_speechSpeed = 1.0f;


			// 진행도 창 설정
			uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
			// Shows the stored repeat count, so a lesson already played twice starts with two
			// stars.
			uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

			// 버튼 기본 상태
			uiMgr.playSound.playSoundBtn.isOn = false;
			uiMgr.recordSound.recordSoundBtn.isOn = false;

			// 팔등분
			List<MainWordResData.EightCutWordInfo> ecWordInfo = parameter.mainWordRes.GetEightCutWordUnits();

			// The letters are built once from every eight-cut word's id and text; the stages later
			// find them by id through FindLetter.
			List<UIWordBookEightCut.LetterParamter> allLetterParamterList = new List<UIWordBookEightCut.LetterParamter>();
			foreach (var info in ecWordInfo)
			{
				allLetterParamterList.Add(new UIWordBookEightCut.LetterParamter(info.id, info.word));
			}
			uiMgr.eightCut.CreateLetters(2.00f, allLetterParamterList.ToArray());
			foreach (var letter in uiMgr.eightCut.GetLetters())
			{
				letter.Show();
				// Effect "0" is the resting state, and it is restored again after each round.
				letter.SetEffect("0");
			}


			// The fade is lifted only after the letters exist, so the first visible frame is
			// complete.
			dirCount++; App.Inst.uiCommonMgr.fader.Hide(() => { --dirCount; });
			while (dirCount != 0) { yield return null; }

			// 팝업 액션 설정
			App.Inst.uiCommonMgr.menuMain.onClick = (UIMenuMain.Click _click) =>
			{
				AudioController.Play("acti_click");

				// Menu clicks only open or close popups; LOG_OUT and QUIT just ask through
				// messageBox, and the id they pass is read back in the YES branch.
				switch (_click)
				{
					case UIMenuMain.Click.ABOUT: App.Inst.uiCommonMgr.menuAbout.Show(() => { }); break;
					case UIMenuMain.Click.VOLUME: App.Inst.uiCommonMgr.menuVolume.Show(() => { }); break;
					case UIMenuMain.Click.MESSAGE: App.Inst.uiCommonMgr.menuMessage.Show(() => { }); break;
					case UIMenuMain.Click.LOG_OUT:
						AudioController.Play("haksubeul");
						App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
						App.Inst.uiCommonMgr.messageBox.Show(() => { });
						break;

					case UIMenuMain.Click.QUIT:
						App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
						App.Inst.uiCommonMgr.messageBox.Show(() => { });
						break;
					case UIMenuMain.Click.CLOSE: App.Inst.uiCommonMgr.menuMain.Hide(() => { }); break;
				}
			};

			App.Inst.uiCommonMgr.menuAbout.onClick = (UIMenuAbout.Click _click) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuAbout.Click.BACK: App.Inst.uiCommonMgr.menuAbout.Hide(() => { }); break;
					case UIMenuAbout.Click.CLOSE:
						App.Inst.uiCommonMgr.menuMain.Hide(() => { });
						App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
						break;
				}
			};

			App.Inst.uiCommonMgr.menuVolume.onClick = (UIMenuVolume.Click _click) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuVolume.Click.BACK: App.Inst.uiCommonMgr.menuVolume.Hide(() => { }); break;
					case UIMenuVolume.Click.CLOSE: App.Inst.uiCommonMgr.menuMain.Hide(() => { });
						App.Inst.uiCommonMgr.menuVolume.Hide(() => { });
						break;
				}
			};
			// Volume changes have no effect in this scene.
			App.Inst.uiCommonMgr.menuVolume.onVolume = (float _volume) => { };

			App.Inst.uiCommonMgr.menuMessage.onClick = (UIMenuMessage.Click _click, UIMenuMessageItem _item) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuMessage.Click.BACK: App.Inst.uiCommonMgr.menuMessage.Hide(() => { }); break;
					case UIMenuMessage.Click.CLOSE:
						App.Inst.uiCommonMgr.menuMain.Hide(() => { });
						App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
						break;
					case UIMenuMessage.Click.DETAIL:
						// _item is read only in the DETAIL branch.
						App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
						App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
						break;
				}
			};
			App.Inst.uiCommonMgr.menuMessageDetail.onClick = (UIMenuMessageDetail.Click _click) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIMenuMessageDetail.Click.BACK: App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { }); break;
					case UIMenuMessageDetail.Click.CLOSE:
						App.Inst.uiCommonMgr.menuMain.Hide(() => { });
						App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
						App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
						break;
				}
			};

			App.Inst.uiCommonMgr.messageBox.onClick = (UIMessageBox.Click _msgClick, string _id) =>
			{
				AudioController.Play("acti_click");

				switch (_msgClick)
				{
					case UIMessageBox.Click.YES:
						// The emptiness check guards the Equals call against a null id.
						if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
						{
							// 로그아웃
							App.Inst.uiCommonMgr.menuMain.Hide(() => { });
							// status is set only after the box has finished hiding, so the lesson
							// ends after that animation.
							App.Inst.uiCommonMgr.messageBox.Hide(() => { status = SceneBase.Status.FINISH_GO_TO_TITLE; });
						}
						else if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
						{
							// 종료
							App.Inst.Quit();
						}
						else
						{
							// 아무것도 하지 않고 메시지 박스만 닫는다
							App.Inst.uiCommonMgr.menuMain.Hide(() => { });
							App.Inst.uiCommonMgr.messageBox.Hide(() => { });
						}
						break;
					case UIMessageBox.Click.NO:
						App.Inst.uiCommonMgr.messageBox.Hide(() => { });
						break;
				}
			};


			uiMgr.topMenu.onClick = (UIWordBookTopMenu.Click _click) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIWordBookTopMenu.Click.EXIT:
						// EXIT, CURRICULUM and MENU are ignored while the record button is on;
						// this scene sets it to false and keeps the record panel hidden.
						if (uiMgr.recordSound.recordSoundBtn.isOn)
						{
							break;
						}
						// This takes effect only where status is checked. During the eight stages
						// the round still finishes, including the saves, and a failed save then
						// replaces this value with FINISH_GO_TO_TITLE.
						status = SceneBase.Status.FINISH_GO_TO_LOBBY;
						break;

					case UIWordBookTopMenu.Click.CURRICULUM:
						if (uiMgr.recordSound.recordSoundBtn.isOn)
						{
							break;
						}

						status = SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM;
						break;

					case UIWordBookTopMenu.Click.MENU:
						if (uiMgr.recordSound.recordSoundBtn.isOn)
						{
							break;
						}

						App.Inst.uiCommonMgr.menuMain.Show(() => { });
						break;

					case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
						// Speed buttons are disabled during the stages, so a new speed applies
						// from the next round on.
						_speechSpeed = 0.8f;
						break;

					case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0:
						_speechSpeed = 1.0f;
						break;

					case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2:
						_speechSpeed = 1.2f;
						break;
				}
			};

			uiMgr.topMenu.onSpeechSpeedTimer = (UIWordBookTopMenu.SpeechSpeedTimerStatus _speechSpeedTimerStatus) =>
			{
				switch (_speechSpeedTimerStatus)
				{
					case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
						break;

					case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
						AudioController.Play("time_tictoc");
						break;

					case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
						break;
				}
			};

			uiMgr.curriculums.onClick = (UILobbyCurriculum.Click _click, UILobbyCurriculumItem _curriculumItem) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UILobbyCurriculum.Click.CURRICULUM_ITEM:
						// Curriculum items only log here; only CLOSE changes the UI.
						Debug.Log("SceneWordBook.Sequence_MainWordEightCut.0");
						break;
					case UILobbyCurriculum.Click.CLOSE: uiMgr.curriculums.Hide(() => { }); break;
				}
			};

			uiMgr.videoPopUp.onClick = (UIWordBookVideoPopUp.Click _click) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIWordBookVideoPopUp.Click.CLOSE: uiMgr.videoPopUp.Hide(() => { hasVideo = false; }); break;

					case UIWordBookVideoPopUp.Click.VIDEO_FINISHED_PLAY:
						// After the video finishes, the popup is hidden one second later, and
						// hasVideo is cleared once the hide completes.
						StartCoroutine(waitOneSec(() => { uiMgr.videoPopUp.Hide(() => { hasVideo = false; }); }));
						break;
				}
			};

			// 듣기 버튼
			uiMgr.playSound.onClick = null;

			// 말하기 버튼
			uiMgr.recordSound.onClick = null;

			// 다음 버튼
			uiMgr.next.onClick = (UIWordBookNext.Click _click) =>
			{
				AudioController.Play("acti_click");

				switch (_click)
				{
					case UIWordBookNext.Click.NEXT:
						// Selecting NEXT ends the main loop with FINISH_GO_TO_NEXT.
						uiMgr.next.nextBtn.isOn = true;

						// 다음으로 이동
						status = SceneBase.Status.FINISH_GO_TO_NEXT;
						break;
				}
			};

			// 팔등분 등장 박스 재생
			if (parameter.mainWordRes.hasVideo())
			{
				// The video popup finishes before the entry ments start.
				yield return StartCoroutine(waitForVideoPopUp(parameter.mainWordRes.GetVideoUrl()));
			}

			// No completion callback is passed, so the entry ments play while the loop starts.
			PlayMents(GetMents(parameter, parameter.mainWordRes.ecv_enter_list));

			while (status == SceneBase.Status.RUN)
			{
				// Once the maximum is reached the body is skipped, and the loop only yields frames
				// until a handler, such as the next button, changes status.
				if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
				{
					uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

					// 듣기(▶) 버튼으로 사용자가 직접 시작해야 한다.
					AudioController.Play("acti_click");
					// The handler is installed for each round and removed after the click, so the
					// play button reacts only while the loop is waiting for it.
					uiMgr.playSound.onClick = (UIWordBookPlaySound.Click _click) =>
					{
						AudioController.Play("next");

						switch (_click)
						{
							case UIWordBookPlaySound.Click.PLAY_SOUND:
								uiMgr.playSound.playSoundBtn.isOn = true;
								break;
						}
					};

					// 일단 클릭 대기
					while (!uiMgr.playSound.playSoundBtn.isOn)
					{
						// 이벤트 처리
						if (status != Status.RUN)
						{
							break;
						}

						yield return null;
					}

					uiMgr.playSound.onClick = null;

					if (status != SceneBase.Status.RUN)
					{
						// status is no longer RUN here, so continuing leaves the outer loop.
						continue;
					}


					// ecvPlayStart

					dirCount++; PlayMents(GetMents(parameter, parameter.mainWordRes.ecv_play_start_list), () => { StopMents(); --dirCount; });
					while (dirCount != 0) { yield return null; }

					// 초기 화면
					foreach (UIWordBookEightCutLetter letter in uiMgr.eightCut.GetLetters())
					{
						// All letters start hidden, and each stage shows only the ones it uses.
						letter.Hide();
					}

					yield return new WaitForSeconds(0.5f);


					// 팔등분 플레이
					uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

					// There are always exactly eight stages, index 0 to 7.
					for (int ecIndex = 0; ecIndex < 8; ++ecIndex)
					{
						var words = parameter.mainWordRes.GetEightCutWords(ecIndex);
						var audio = parameter.mainWordRes.GetEightCutAudio(ecIndex);
						AudioClip audioClip = parameter.FindAudioClip(audio);
						var translation = parameter.mainWordRes.GetEightCutTranslation(ecIndex);
						var effects = parameter.mainWordRes.GetEightCutEffects(ecIndex);
						// This is a working copy of all letters: the ones this stage uses are
						// removed, and whatever remains is hidden below.
						var letters = new List<UIWordBookEightCutLetter>(uiMgr.eightCut.GetLetters());

						// 이펙트 설정
						for (int wordIndex = 0; wordIndex < words.Count; ++wordIndex)
						{
							var word = words[wordIndex];
							// Effects are read with the word index, so each stage needs at least
							// as many effects as words.
							string effect = effects[wordIndex];
							// A word whose id matches no letter is skipped.
							UIWordBookEightCutLetter letterUI = uiMgr.eightCut.FindLetter(word.id);
							if (letterUI != null)
							{
								letters.Remove(letterUI);  // 현재 사용한 글자

								if (!letterUI.IsShow())
								{
									letterUI.Show();
								}

								letterUI.SetEffect(effect);
							}
						}

						// 나머지 글자는 다 숨기기
						foreach (UIWordBookEightCutLetter letterUI in letters)
						{
							if (letterUI.IsShow())
							{
								letterUI.Hide();
							}
						}
						letters.Clear();


						// 번역 표시 (ad-hoc)
						if (!string.IsNullOrEmpty(translation) && !uiMgr.eightCut.translation.IsShow())
						{
							uiMgr.eightCut.translation.SetTranslation(translation);
							uiMgr.eightCut.translation.Show();
						}

						// 사운드 재생
						if (audioClip != null)
						{
							audioMgr.PlayVoice(audioClip, _speechSpeed);
						}

						// 재생 속도에 따라 패턴에 대기 시간이 있어야 한다. (최소 1초)
						{
							// The loop runs until both the timer has run out and the voice has
							// stopped. Because the timer counts down at _speechSpeed, the minimum
							// wait lasts 1/0.8 = 1.25 s at speed 0.8 and about 0.83 s at speed
							// 1.2.
							float waitTime = 1.0f;

							while (waitTime >= 0.0f || audioMgr.IsPlayVoice())
							{
								waitTime -= (Time.deltaTime * _speechSpeed);
								yield return null;
							}
						}

						// 번역 숨기기
						if (uiMgr.eightCut.translation.IsShow())
						{
							uiMgr.eightCut.translation.Hide();
						}

						// The voice is stopped so it cannot carry over into the next stage.
						audioMgr.StopPlayVoice();

						yield return null; // 다음 단계로 넘어가기 전에 대기!
					}

					// Speed selection is enabled again after the eighth stage, and any running
					// speed timer is stopped.
					uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
					uiMgr.topMenu.StopSpeechSpeedTimer();




					// 반복 1회 완료 스프라이트 만들기
					foreach (UIWordBookEightCutLetter letter in uiMgr.eightCut.GetLetters())
					{
						// After a round every letter is shown again with the resting effect.
						if (!letter.IsShow())
						{
							letter.Show();
						}
						letter.SetEffect("0");
					}

					// 버튼에 isOn 값을 false로 초기화
					uiMgr.playSound.playSoundBtn.isOn = false;

					// scoreInfo 갱신
					scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
					// The raised repeat count is stored locally before the server save.
					App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

					// 진행도 갱신
					uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

					// (중요) DataMgr.starCount 갱신 필요
					App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);

					dirCount++; uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () => { --dirCount; });
					while (dirCount != 0) { yield return null; }

					// 서버로 점수 전송
					bool reqIsSuccess = false;

					// The star count is sent only if this score save succeeds, and a failure at
					// either step sends the lesson to the title screen.
					dirCount++; StartCoroutine(SaveData(scoreKey, scoreInfo, (bool _isSuccess) => { --dirCount; reqIsSuccess = _isSuccess; }));
					while (dirCount != 0) { yield return null; }

					if (reqIsSuccess)
					{
						// 별 정보 전송
						reqIsSuccess = false;

						dirCount++; StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, (bool _isSuccess) => { --dirCount; reqIsSuccess = _isSuccess; }));
						while (dirCount != 0) { yield return null; }

						if (reqIsSuccess)
						{
							// 횟수에 따라서 재생하는 멘트가 다르다
							switch (scoreInfo.GetRepeatCount())
							{
								case 1:
									dirCount++; PlayMents(GetMents(parameter, parameter.mainWordRes.ecv_1_star_list), () => { --dirCount; });
									while (dirCount != 0) { yield return null; }
									break;

								case 2:
									dirCount++; PlayMents(GetMents(parameter, parameter.mainWordRes.ecv_2_star_list), () => { --dirCount; });
									while (dirCount != 0) { yield return null; }
									break;

								case 3:

									// 말하기 버튼 숨기고
									uiMgr.playSound.Hide();

									// 다음 버튼 보이기
									dirCount++; uiMgr.next.Show(() => { --dirCount; });
									while (dirCount != 0) { yield return null; }

									// The next button is cleared before its ment so that only a
									// new click sets it.
									uiMgr.next.nextBtn.isOn = false;

									dirCount++; PlayMents(GetMents(parameter, parameter.mainWordRes.ecv_3_star_list), () => { --dirCount; });
									while (dirCount != 0) { yield return null; }
									break;
							}
						}
						else
						{
							// Any failed save ends the loop with FINISH_GO_TO_TITLE.
							status = Status.FINISH_GO_TO_TITLE;
						}
					}
					else
					{
						status = Status.FINISH_GO_TO_TITLE;
					}

				}


				// 방지 대기
				yield return null;
			}

			// Stops any ment still playing, such as the entry ments.
			StopMents();

			// 버튼 이벤트 삭제
			uiMgr.next.onClick = null;
			// Handlers are cleared so their closures can no longer change status after the lesson
			// ends.
			uiMgr.recordSound.onClick = null;
			uiMgr.playSound.onClick = null;
			uiMgr.topMenu.onSpeechSpeedTimer = null;
			uiMgr.topMenu.onClick = null;
			uiMgr.curriculums.onClick = null;
			uiMgr.videoPopUp.onClick = null;
			App.Inst.uiCommonMgr.messageBox.onClick = null;
			App.Inst.uiCommonMgr.menuMessageDetail.onClick = null;
			App.Inst.uiCommonMgr.menuMessage.onClick = null;
			App.Inst.uiCommonMgr.menuVolume.onVolume = null;
			App.Inst.uiCommonMgr.menuVolume.onClick = null;
			App.Inst.uiCommonMgr.menuAbout.onClick = null;
			App.Inst.uiCommonMgr.menuMain.onClick = null;

			// The screen fades out before the UI is torn down.
			dirCount++; App.Inst.uiCommonMgr.fader.Show(() => { --dirCount; });
			while (dirCount != 0) { yield return null; }

			// hide
			{

				// The letters are deleted, and the next run creates them again.
				uiMgr.eightCut.DeleteLetters();
				uiMgr.eightCut.Hide();
				uiMgr.next.Hide();
				uiMgr.recordSound.Hide();
				uiMgr.playSound.Hide();
				uiMgr.progress.Hide();
				uiMgr.topMenu.Hide();
				uiMgr.msgBox.Hide();
				uiMgr.bg.Hide();

				App.Inst.uiCommonMgr.messageBox.Hide();
				App.Inst.uiCommonMgr.menuMessageDetail.Hide();
				App.Inst.uiCommonMgr.menuMessage.Hide();
				App.Inst.uiCommonMgr.menuVolume.Hide();
				App.Inst.uiCommonMgr.menuAbout.Hide();
				App.Inst.uiCommonMgr.menuMain.Hide();
			}

			// 리소스를 제거한다
			parameter.Unload();

			// The final status is FINISH_GO_TO_NEXT, FINISH_GO_TO_LOBBY,
			// FINISH_GO_TO_LOBBY_CURRICULUM or FINISH_GO_TO_TITLE, depending on which handler or
			// failed save changed it.
			onResult?.Invoke(status);
		}
	}
}
