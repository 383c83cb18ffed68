/*
 * Camera control: movement flag, zoom out, city labels, city focus.
 */
using UnityEngine;

public interface ICameraManager
{
	void  SetIsMoving(bool is_moving);
	bool  GetIsMoving();
	void  ZoomOut();
	void  SetCityLabel();
	void  MoveToCity(int city_idx, bool animate);
}
